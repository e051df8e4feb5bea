/*
 * Loads a tab-separated effect table through WWWManager at start and hands out effects by
 * eEffectName. Each table row maps an id to a prefab name and a lifetime. GetEffect adds an
 * EffectAddon to this manager's GameObject, which spawns the prefab for that lifetime, either
 * under a transform or at a point. GetFlyEffect instead adds a FlyEffectAddon that moves the
 * prefab from a point to a transform over a fixed one second. The static lookup methods need
 * Start's load to have finished, since they read the dictionary it fills.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EffectManager : MonoBehaviour
{
    /// <summary>
    /// Flight time in seconds for every fly effect, used in place of the table's lifetime.
    /// </summary>
    private const float m_cfFlyInterval = 1.0f;

    /// <summary>
    /// One table row: a lifetime in seconds and a prefab name under Resources/Effect.
    /// </summary>
    class EffectData
    {
        public float fLength;
        public string szPrefabName;
        public EffectData(float length, string szName)
        {
            fLength = length;
            szPrefabName = szName;
        }

        public void Draw()
        {

        }
    }

    private static int m_iLayer = 0;

    private static GameObject m_go;
    
    private static Dictionary<eEffectName, EffectData> m_dEffectData = null;
    /// <summary>
    /// Stores this object as the host for effect components before loading, so static calls can add
    /// components to it.
    /// </summary>
    IEnumerator Start()
    {
        m_go = gameObject;
        yield return StartCoroutine(loadEffectData());
    }

    IEnumerator loadEffectData()
    {
        // Created before the request, so lookups find an empty table rather than null if the load
        // fails.
        m_dEffectData = new Dictionary<eEffectName, EffectData>();

        string szWWWPath = WWWManager.getWWWLoadingPath(     eResourceType.DATA, "EffectData", eAssetType.TEXT);
        WWW www = new WWW(szWWWPath);
        Debug.Log("[EffectManager] loading EffectData path = " + szWWWPath);

        if (null == www)
        {
            Debug.LogWarning("[EffectManager] null www");
            yield break;
        }

        // Polls once per frame until the request completes.
        while (!www.isDone)
        {
            yield return false;
        }

        if (null != www.error)
        {
            Debug.LogWarning("[EffectManager] loading EffectData error = " + www.error);
            yield break;
        }

        string szContext = www.text;
        if (null == szContext || szContext.Length == 0)
        {
            Debug.Log("[EffectManager] loaded EffectData text empty " + szContext);
            yield break;
        }

        // Rows are split on newlines and any carriage return is stripped, so both line-ending
        // styles parse.
        string[] szLines = szContext.Split(              '\n');

        foreach (string szLine in szLines)
        {
            string szTmp = szLine.Replace("\r", string.Empty);
            string[] szSplit = szTmp.Split(              '\t');

            int iID = 0;
            float fLength = 0f;
            // A row needs at least four tab-separated columns: id, an ignored second column,
            // lifetime and prefab name. Blank lines, such as one left by a trailing newline, land
            // in the warning branch.
            if (null != szSplit && szSplit.Length > 3)
            {
                if (int.TryParse(szSplit[0], out iID)
                    && float.TryParse(szSplit[2], out fLength))
                {
                    eEffectName eType = (eEffectName)iID;
                    // Dictionary.Add throws on a repeated id, which ends the coroutine and leaves
                    // the later rows unloaded.
                    m_dEffectData.Add(eType, new EffectData(fLength, szSplit[3]));

                    Debug.Log("add effect " + eType + " " + szSplit[3]);
                }
                else
                {
                    Debug.LogWarning("[EffectManager] parse data error. split[0]: " + szSplit[0] + " split[2] " + szSplit[2]);
                }
            }
            else
            {
                Debug.LogWarning("[EffectManager] parse EffectData error. line: " + szLine);
            }

        }// of foreach
    }// end loadEffectData()

    public static EffectTexture SetEffect( eEffectName eName, Rect rect )
    {
		return null;
	}

	public void OnGUI()
    {

	}

    public static EffectAddon GetEffect(eEffectName eName, Transform trans)
    {
        if (eName == eEffectName.NONE)
        {
            return null;
        }

        // Also rejects ids that the table did not define or that failed to parse.
        if (false == m_dEffectData.ContainsKey(eName))
        {
            Debug.LogError("key not exist " + eName);
            return null;
        }


        EffectData data = m_dEffectData[eName];

        // The component lives on this manager's object, and its own timer removes it.
        EffectAddon effect = m_go.AddComponent<EffectAddon>();

        effect.SetEffect(trans, data.szPrefabName, data.fLength);
        
        return effect ;
	}

    // 親を持たない場合
    public static EffectAddon GetEffect(eEffectName eName, Vector3 posi)
    {
        if (eName == eEffectName.NONE)
        {
            return null;
        }

        if (false == m_dEffectData.ContainsKey(eName))
        {
            Debug.LogError("key not exist " + eName);
            return null;
        }

        
        EffectData data = m_dEffectData[eName];

        EffectAddon effect = m_go.AddComponent<EffectAddon>();

        effect.SetEffect(posi, data.szPrefabName, data.fLength);

        return effect;
    }

    public static FlyEffectAddon GetFlyEffect(Vector3 posi, eEffectName eName, Transform trans, bool bIsDestroy)
    {
        if (eName == eEffectName.NONE)
        {
            return null;
        }

        if (false == m_dEffectData.ContainsKey(eName))
        {
            Debug.LogError("key not exist " + eName);
            return null;
        }

        // A fly effect needs a destination, so a null target yields no effect.
        if (null == trans)
        {
            return null;
        }

        EffectData data = m_dEffectData[eName];

        FlyEffectAddon effect = m_go.AddComponent<FlyEffectAddon>();

        // bIsDestroy is passed through; when it is true, the target's GameObject is destroyed once
        // the flight ends.
        effect.SetEffect(posi, trans, data.szPrefabName, m_cfFlyInterval, bIsDestroy);

        return effect;
    }

    public static eEffectName GetEffectEnum(int iID)
    {
        // Only ids 1 to 20 map to an effect: 5 becomes (eEffectName)5, while 0 or 21 give NONE.
        if (0 < iID && iID < 21)
        {
            return (eEffectName)iID;
        }

        return eEffectName.NONE;
    }

}
