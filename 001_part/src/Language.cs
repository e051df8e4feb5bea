/*
 * Keeps a static table from integer id to display text for one language, filled by a coroutine
 * that downloads a tab-separated text resource named after the language type. GetString looks ids
 * up and returns an empty string for unknown ones.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Language : MonoBehaviour
{
	private static 	eLanguageType					m_eType = eLanguageType.CHINESE;
	private static 	Dictionary<int, string>			m_dText;

	void Start ()
	{ 
	}
	
	public IEnumerator Init(eLanguageType eType)
	{
		m_eType = eType;
		yield return StartCoroutine (LoadLanguage ());

		yield return true;
	}

	/// <summary>
	/// The table is created in LoadLanguage, so a load must have started before this is called.
	/// </summary>
	public static string GetString(int iIndex)
	{
		if (m_dText.ContainsKey (iIndex))
			return m_dText [iIndex];
		
		return System.String.Empty;
	}

    public static IEnumerator LoadLanguage()
	{
		// A new table on each load, so loading another language drops the old texts.
		m_dText	= new Dictionary<int, string> ();
		
		string	szGUI					= m_eType.ToString();
		string	szWWWPath				= WWWManager.getWWWLoadingPath(eResourceType.LANGUAGE, szGUI, eAssetType.TEXT);
		var 	www 					= new WWW(szWWWPath);
		if (www == null)
		{
			Debug.LogWarning("[Language] null www " + szWWWPath);			
			yield break;
		}
		while(!www.isDone)
			yield return false;
 		
		if (www.error != null) 
		{
			Debug.LogWarning("error = " + www.error);
			Debug.Log(szWWWPath);
			www.Dispose();
			yield break;
		}

		string	szContext	= www.text;
		// The download is released once its text is taken.
		www.Dispose();
		if (szContext == null || szContext.Length == 0)
		{
			yield break;
		}

		
		string[]	szLines 	= szContext.Split('\n');
		string[]	szSplit		= null;
		int			iParse		= 0;

		foreach (string szLine in szLines)
		{
			// A line "12<tab>Hello\nWorld", where \n is a backslash and an n, becomes key 12 with
			// text Hello, a newline, World; columns after the second are ignored and a non-numeric
			// id skips the line.
			szSplit 	= szLine.Replace("\r", System.String.Empty).Split ('\t');
			// A line needs its id and its text; one without a tab is skipped.
			if (szSplit.Length > 1 && int.TryParse (szSplit[0], out iParse) == true)
			{
                // The first text for an id wins; later duplicates are logged and dropped.
                if (m_dText.ContainsKey(iParse) == true)
                {
                    Debug.LogError("duplicated key " + iParse +" "+ m_dText[iParse] + " " + szSplit[1]);
                    continue;
                }
                else
				    m_dText.Add (iParse, szSplit [1].Replace ("\\n", "\n"));
			}
		}
	}
}
