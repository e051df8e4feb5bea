/*
 * Keeps a map from file name to integer version plus one primary version number, and converts it
 * to and from a line-based text format. The first line holds the primary version, the second the
 * entry count, and each further line "name,version". Load and Save use persistentDataPath unless
 * UseCustomPath set another folder. LoadFromURL fills the set from a web request and records
 * whether that worked. GetFirstItem and GetNextItem walk the entries through a stored enumerator.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using System.IO;

using VersionDictionary = System.Collections.Generic.Dictionary<string, int>;

public class VersionInfoSet 
{
	private int m_iPrimaryVersionNo = 0;

	public VersionInfoSet()
    {
    }

	string m_szCustomPath = string.Empty;

	VersionDictionary m_pkVersionDictionary = new VersionDictionary();
    bool m_bLoadSucceed;

    System.Collections.Generic.IEnumerator<KeyValuePair<string, int>> m_pkEnumerator;
	
	public void UseCustomPath( string szPath)
	{
		m_szCustomPath = szPath;
		// Trailing slashes are dropped because Save and Load add their own "/" before the file
		// name.
		m_szCustomPath = m_szCustomPath.TrimEnd( new char[]{'/'});
	}
    
    public int GetVersionNo( string szName )
    {
        if( m_pkVersionDictionary.ContainsKey( szName ) )
            return m_pkVersionDictionary[szName];
        
        // Unknown names read as version 0, so missing entries compare as 0.
        return 0;
    }

    public void SetVersionNo( string szName, int iVersionNo )
    {
        if( m_pkVersionDictionary.ContainsKey( szName ) )
            m_pkVersionDictionary[szName] = iVersionNo;
		else
			m_pkVersionDictionary.Add( szName, iVersionNo);
    }
    public void IncPrimaryVersion()
     {
		 m_iPrimaryVersionNo++;
     }

     public void SetPrimaryVersion(int iVersionNo)
     {
		 m_iPrimaryVersionNo = iVersionNo;
     }

	public int GetPrimaryVersion()
     {
		 return m_iPrimaryVersionNo;
     }
    
    
	/// <summary>
	/// A name seen for the first time starts at version 1.
	/// </summary>
	public void IncreaseOrAddVersion( string szName )
	{
		if( m_pkVersionDictionary.ContainsKey( szName ) )
			m_pkVersionDictionary[szName] = m_pkVersionDictionary[szName] + 1;
		else
			m_pkVersionDictionary.Add( szName, 1);
	}

    public void Save( string szFileName )
    {
        if( szFileName == string.Empty )
            return;

        string szDestPath = Application.persistentDataPath;
        if( m_szCustomPath != string.Empty)
            szDestPath = m_szCustomPath;
			

        string szTargetPath = szDestPath+"/" + szFileName;

		string szContents = string.Empty;
		int iTotal = 0;
		foreach( var item in m_pkVersionDictionary )
		{
			szContents += item.Key + "," + item.Value.ToString() + "\n";
			iTotal++;
		}
		// The header is added after the loop because the count is known only once every entry is
		// written; primary 3 with a,1 and b,4 gives "3\n2\na,1\nb,4\n".
		szContents = m_iPrimaryVersionNo + "\n" + iTotal.ToString()  + "\n" + szContents;


		try 
		{
			using (FileStream destinationStream = new FileStream(szTargetPath, FileMode.Create))
			{			
				byte[] encodedBytes = new UTF8Encoding(true ).GetBytes( szContents );
				destinationStream.Write(encodedBytes, 0, encodedBytes.Length);	
			}

		}
		catch(System.Exception exp)
		{
			// Write errors are only logged; the caller gets no signal.
			Debug.Log( exp.Message );
		}
    }

    public bool Load( string szFileName )
    {
        bool bLoadSucceed = false;
        
        if( szFileName == string.Empty )
            return bLoadSucceed;
        
        // Cleared before reading, so a missing or empty file leaves an empty set rather than the
        // old entries.
        m_pkVersionDictionary.Clear();

        string szDestPath = Application.persistentDataPath;
        if( m_szCustomPath != string.Empty)
			szDestPath = m_szCustomPath;

        string szTargetPath = szDestPath+"/" + szFileName;
        int iBytesRead = 0;
        byte[] rgTextBytes = FileLoader.Read( szTargetPath, ref iBytesRead );
        // Only a non-zero byte count counts as success.
        if( iBytesRead != 0 )
        {
            LoadFromByteArray(rgTextBytes);
            bLoadSucceed = true;
        }

        return bLoadSucceed;
	
    }

    public IEnumerator LoadFromURL( string szURL )
    {
        m_pkVersionDictionary.Clear();
        m_bLoadSucceed = false;

        // The current time as a query string makes each request URL differ, so a cached copy of
        // the file is not reused.
        szURL = szURL + "?" + System.DateTime.Now.ToString("s");

        WWW pkWWW = new WWW(szURL);
        while( false == pkWWW.isDone )
            yield return null;
			
        if( Util.WWWError(pkWWW) )
        {
            Debug.Log("www error");
            yield break;
        }
        
        LoadFromByteArray( pkWWW.bytes );
        // Set only after parsing finishes; a download error leaves it false with an empty set.
        m_bLoadSucceed = true;
    }

    public bool IsLoadFromURLSucceeded()
    {
        return m_bLoadSucceed;
    }

    public int GetCount()
    {
        return m_pkVersionDictionary.Count;
    }

    public string GetFirstItem( ref int iOutVersionNo )
    {
        string szFirstKey = string.Empty;
        // Restarts the walk; GetNextItem relies on the enumerator created here, and changing the
        // dictionary between calls makes the next MoveNext throw InvalidOperationException.
        m_pkEnumerator = m_pkVersionDictionary.GetEnumerator();
        if( m_pkEnumerator.MoveNext() == false )
            iOutVersionNo = 0;
        else
        {
            iOutVersionNo = m_pkEnumerator.Current.Value;
            szFirstKey = m_pkEnumerator.Current.Key;
        }

        return szFirstKey;
    }

    public string GetNextItem( ref int iOutVersionNo )
    {
        string szNextKey = string.Empty;
        // An empty name with version 0 signals the end of the walk.
        if( m_pkEnumerator.MoveNext() == false )
            iOutVersionNo = 0;
        else
        {
            iOutVersionNo = m_pkEnumerator.Current.Value;
            szNextKey = m_pkEnumerator.Current.Key;
        }

        return szNextKey;
    }

    void LoadFromByteArray(byte[] arBytes  )
    {
        UTF8Encoding encoding = new UTF8Encoding();
        string szContents = encoding.GetString( arBytes );

        string[] rgRecords = szContents.Split(new char[] { '\n' });

        if (rgRecords.Length > 0)
        {
			m_iPrimaryVersionNo = Convert.ToInt32( rgRecords[0], 10);
            int iCount = Convert.ToInt32( rgRecords[1], 10);
            // Only iCount records are read, so the empty string after a trailing newline is
            // ignored; for "3\n2\na,1\nb,4\n", i runs 2 and 3. A repeated name throws from Add,
            // and a non-numeric field throws FormatException.
            for (int i = 2; i <= iCount + 1; ++i)
            {
                string[] szKeyValue = rgRecords[i].Split(new char[] { ',' });
                m_pkVersionDictionary.Add(szKeyValue[0], Convert.ToInt32(szKeyValue[1], 10));
            }
        }
    }
}
