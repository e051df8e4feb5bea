/*
 * Loads a tab-separated map table at Start and keeps it in a static dictionary keyed by game type,
 * which the static getters read. The loader is a coroutine that waits for the WWW download, then
 * turns each valid line into one MapData. Every getter except GetRandomLevel indexes the
 * dictionary directly, so it needs the load to be finished and the type to be present.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MapDataManager : MonoBehaviour {

    private static Dictionary<eGameType, MapData> m_mapDatas = null;
    
    IEnumerator Start()
    {
        yield return StartCoroutine(loadMapData());
    }

    /// <summary>
    /// Loads the map data.
    /// </summary>
    /// <returns>The map data.</returns>
    private IEnumerator loadMapData()
    {
        // The dictionary is rebuilt from scratch on each load.
        m_mapDatas = new Dictionary<eGameType, MapData>();
        
        string szWWWPath = WWWManager.getWWWLoadingPath(eResourceType.DATA, "MapData", eAssetType.TEXT);
        
        WWW www = new WWW(szWWWPath);
		Debug.Log("[MapDataManager] loading mapData path = " + szWWWPath);
        if (null == www) {
			Debug.LogWarning("[MapDataManager] null www");
			
            yield return true;
            yield break;
        }
        
        while (!www.isDone) {
            yield return false;
        }
        
        if (null != www.error) {
			Debug.LogWarning("[MapDataManager] loading mapData error = " + www.error);
            
            yield return true;
            yield break;
        }

        string szContext = www.text;
        if (null == szContext || szContext.Length == 0) {
			Debug.Log("[MapDataManager] loaded mapData text empty " + szContext);
            
            yield return true;
            yield break;
        }

        string[] szLines = szContext.Split('\n');
        foreach (string szLine in szLines) {
            // Carriage returns are stripped so that files with CRLF line endings split cleanly on
            // tabs.
            string szTmp = szLine.Replace("\r", string.Empty);
            string[] szSplit = szTmp.Split('\t');
            int iModeType = 0;
            int dist = 0;
            // A line needs at least 13 columns: 0 type, 1 name, 2 level IDs, 6 distance, 7
            // picture, 8 note indices, 9 note pictures, 11 HUD text, 12 HUD texture. Shorter
            // lines, including a trailing blank line, only log a warning.
            if (null != szSplit && szSplit.Length > 12) {
                // Rows whose type or distance fails to parse are skipped without a warning.
                if (int.TryParse(szSplit[0], out iModeType)//type
                    && int.TryParse(szSplit[6], out dist)) {//dist
                    // set note index
                    string[] szNoteIndexSplit = szSplit[8].Split(',');
                    int[] iNoteIndex = new int[szNoteIndexSplit.Length];
                    for (int i = 0; i < szNoteIndexSplit.Length; ++i) {
                        // Entries that fail to parse stay 0, so "3,x,5" becomes {3,0,5}.
                        int.TryParse(szNoteIndexSplit[i], out iNoteIndex[i]);
                    }
                
                    // set level id
                    string[] szLevelIDSplit = szSplit[2].Split(',');
                    int[] iLevelID = new int[szLevelIDSplit.Length];
                    for (int i = 0; i < szLevelIDSplit.Length; ++i) {
                        int.TryParse(szLevelIDSplit[i], out iLevelID[i]);
                    }

                    string[] szNoteTex = szSplit[9].Split(',');
                    eGameType eType = (eGameType)iModeType;
                    // Dictionary.Add throws on a repeated game type, which ends the coroutine
                    // before the remaining lines are read.
                    m_mapDatas.Add(eType, new MapData(szSplit[1], eType, dist, szSplit[7], iLevelID, iNoteIndex, szNoteTex, szSplit[11], szSplit[12]));
                }
            }
            else {
                Debug.LogWarning("[MapDataManager] parse map data error " + szLine);
            }
        }

        yield break;
    }
    
    // Game Type Data

    /// <summary>
    /// Gets the type of the game type data.
    /// </summary>
    /// <returns>The game type data.</returns>
    /// <param name="eType">E type.</param>
    public static MapData GetGameTypeData(eGameType eType) {
        // Throws if the type was never loaded.
        return m_mapDatas[eType];
    }

    public static string GetGameTypeName(eGameType eType) {
        return m_mapDatas[eType].szName;
    }

    public static string GetGameTypePicName(eGameType eType) {
        return m_mapDatas[eType].szPicName;
    }

    public static int GetRandomLevel(eGameType eType) {
        if(null != m_mapDatas && (m_mapDatas.ContainsKey(eType))) {
			MapData data = m_mapDatas[eType];
			if(null != data && null != data.ariLevelID) {
	            // Random.Range with int arguments excludes the upper bound, so any index from 0 to
	            // Length-1 can be picked.
	            return data.ariLevelID[Random.Range(0, data.ariLevelID.Length)];
			}
		}

		// 0 is returned when the table is not loaded or the type has no level list.
		return 0;
    }
}
