/*
 * Downloads music asset bundles whose server version differs from the local record. Init fetches
 * the server's version list, then reads the local one from persistent storage. HasNewVersion
 * compares the two entries for a name. StartPatch begins a single download; Update polls it,
 * writes the bytes to persistent storage and copies the server version into the local list.
 * OnApplicationQuit saves that list if it changed, and GetPatchState reports the last outcome.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using VersionDictionary = System.Collections.Generic.Dictionary<string, int>;

public class MusicUpdater : MonoBehaviour
{
	public string m_szURL = string.Empty;

    VersionInfoSet m_pkServerInfoSet = new VersionInfoSet();
    VersionInfoSet m_pkLocalInfoSet = new VersionInfoSet();

    string m_szCurrentAudioName = string.Empty;
	string m_szCurrentAudioFileName = string.Empty;

    string m_szResFolderName;

    /// <summary>
    /// Set once a download is recorded, so the local list is written only when it changed.
    /// </summary>
    bool m_bIsLocalInfoDirty;
    bool m_bInitSucceed;
    
    WWW m_pkWWW = null;

    public enum EPatchState
    {
        eNone,
        ePatching,
        eSucceed,
        eFailed,
    };
	EPatchState m_eState = EPatchState.eNone;

	public IEnumerator Init (string szURL)
	{
        m_szURL = szURL;
        m_szResFolderName = Util.ExtractFolderName( WWWManager.getResourceDirPath( eResourceType.MUSIC ));

        Debug.Log("[Music Updater] Prepare loading music patch server info from : "+ m_szURL + "/" + m_szResFolderName + "/" + m_szResFolderName+ "VersionInfo.txt");
        
        // The version list sits in the music folder and is named after it, e.g. folder name F
        // gives URL/F/FVersionInfo.txt.
        yield return StartCoroutine( LoadPatchInfoSet(m_szURL +"/" + m_szResFolderName + "/" + m_szResFolderName + "VersionInfo.txt" ) );

        Debug.Log("[Music Updater] Initialize music updater done.");
        // Called here only for its log line; the result is discarded.
        HasNewVersion( "music_easy_1" );
	}

    public bool IsInitSucceed()
    {
        return m_bInitSucceed;
    }

    public bool HasNewVersion(string szAudioName)
    {
        int iLocalVer = m_pkLocalInfoSet.GetVersionNo( szAudioName + ".assetbundle" );
        int iServerVer = m_pkServerInfoSet.GetVersionNo( szAudioName + ".assetbundle" );

        Debug.Log("[Music Updater] Compare music " + szAudioName + " version localVer - " + iLocalVer + " serverVer - " + iServerVer);
		// Any difference counts, including a local version newer than the server's; a name absent
		// from both lists reads as 0 on each side and so is not new.
		if( iLocalVer != iServerVer )
            return true;

        return false;
    }
    
	public void OnApplicationQuit()
	{
        if( m_bIsLocalInfoDirty )
        {
			m_pkLocalInfoSet.Save( m_szResFolderName + "VersionInfo.txt" );
            m_bIsLocalInfoDirty = false;
        }
	}

    /// <summary>
    /// The download is stopped and released; Update then sees null and never records a result for
    /// it.
    /// </summary>
    public void StopPatch()
    {
        if(null == m_pkWWW)
            return;
        m_pkWWW.Dispose();
        m_pkWWW = null;
    }
    
	public void StartPatch (string szAudioName)
	{
        if( m_pkWWW != null)
        {
            // A request for the bundle already downloading is ignored; a different name abandons
            // the current download first.
            if(m_szCurrentAudioName == szAudioName)
                return;
            StopPatch();
        }
        
        m_szCurrentAudioName = szAudioName;
        m_szCurrentAudioFileName = szAudioName + ".assetbundle";

        m_eState = EPatchState.ePatching;

		Debug.Log("[Music Updater] Patch Music : " + m_szURL + "/" + m_szResFolderName + "/" + m_szCurrentAudioFileName);
        m_pkWWW = new WWW( m_szURL + "/" + m_szResFolderName + "/" + m_szCurrentAudioFileName );
	}

	void Update ()
	{
		if( m_pkWWW == null )
            return;

        if( m_pkWWW.isDone == false) 
            return;

        if( !Util.WWWError( m_pkWWW ) )
        {
            // FileMode.Create overwrites any earlier copy of the bundle.
            string fileName = Application.persistentDataPath + "/" + m_szCurrentAudioFileName;

			try 
			{
				using (FileStream destinationStream = new FileStream(fileName, FileMode.Create))
				{					
					destinationStream.Write(m_pkWWW.bytes, 0, m_pkWWW.bytes.Length);	
				}

				// The local version is raised only after the file is fully written, so a failed
				// write keeps the old version and the bundle still reports as new.
				m_pkLocalInfoSet.SetVersionNo( m_szCurrentAudioFileName, m_pkServerInfoSet.GetVersionNo( m_szCurrentAudioFileName ) );
				m_bIsLocalInfoDirty = true;

				m_eState = EPatchState.eSucceed;
				Debug.Log("[Music Updater] Download file succeed : " + m_szCurrentAudioFileName);
			}
			catch(System.Exception exp)
			{
				Debug.Log( exp.Message );
				m_eState = EPatchState.eFailed;
			}
        }
        else
        {
            Debug.Log("[Music Updater] Download file error : " + m_szCurrentAudioFileName );
            m_eState = EPatchState.eFailed;
        }
        
        // Released on success and failure alike, so Update stops polling and the next StartPatch
        // starts fresh.
        m_pkWWW.Dispose();
        m_pkWWW = null;
	}

    public EPatchState GetPatchState()
    {
        return m_eState;
    }
    
	IEnumerator LoadPatchInfoSet( string szURL )
	{
        Debug.Log("[Music Updater] Loading music patch server info " + szURL );
        yield return StartCoroutine( m_pkServerInfoSet.LoadFromURL( szURL ) );

        string szDestPath = Application.persistentDataPath;
        if( m_pkServerInfoSet.IsLoadFromURLSucceeded() == false )
        {
            Debug.LogError("[Music Updater] Failed loading music patch server info");
            yield break;
        }

        Debug.Log("[Music Updater] Succeed loading music patch server info");
        // The local list is read only after the server list loaded; on failure m_bInitSucceed
        // stays false and the local list stays empty.
        m_pkLocalInfoSet.UseCustomPath( szDestPath );
		m_pkLocalInfoSet.Load( m_szResFolderName + "VersionInfo.txt");

        Debug.Log("[Music Updater] Loading music patch client info from : " + szDestPath);

        m_bInitSucceed = true;
	}
}
