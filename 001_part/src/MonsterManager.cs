/*
 * Loads two tab-separated text tables through Unity's WWW into static dictionaries, and hands out
 * monster records by ID. Init runs LoadExpTable and then LoadMonster as nested coroutines, so it
 * must itself be started with StartCoroutine on this component. Until LoadMonster has created its
 * dictionary, GetMonsterData returns null. MonsterData holds one monster's header values and five
 * growth records, each filled from one line of the monster table.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MonsterData
{
    public int iTotalCount;
    public string szName;
    public int iHeart;
    public int iGold;
    public MonsterGrowthData[] arMonGrowthData;

    public string szNameCardTex;

    /// <summary>
    /// Expects arMonGrowthData to be set; each entry is printed and then logs its own fields.
    /// </summary>
    public void Log()
    {
        for (int i = 0; i < arMonGrowthData.Length; i++)
        {
            Debug.Log((eMonsterGrowth)i + " " + arMonGrowthData[i]);
            arMonGrowthData[i].Log();
        }
        Debug.Log("--------------");
    }
}

public class MonsterManager : MonoBehaviour
{
    /// <summary>
    /// Static, so every instance shares the tables, and a later load replaces them.
    /// </summary>
    private static Dictionary<int, MonsterData> m_dMonsterData = null;
    private static Dictionary<int, int[]> m_dNextLevelExp;

    #region Public Methord

    public IEnumerator Init()
    {
        // Each nested coroutine finishes before the next starts, so the monster data loads after
        // the experience table.
        yield return StartCoroutine(LoadExpTable());

        yield return StartCoroutine(LoadMonster());
    }

    public IEnumerator LoadExpTable()
    {
        // The dictionary is replaced before the download starts, so a failed load leaves an empty
        // table rather than old entries.
        m_dNextLevelExp = new Dictionary<int, int[]>();

        string szWWWPath = WWWManager.getWWWLoadingPath(eResourceType.DATA, "ExpTable", eAssetType.TEXT);

        WWW www = new WWW(szWWWPath);
        if (null == www)
        {
            Debug.LogWarning("[MonsterManager] null www " + szWWWPath);
            yield break;
        }

        // Yields one frame at a time until the download completes.
        while (!www.isDone)
        {
            yield return false;
        }

        //www下载过程中若遇到错误（其中包括因为资源不存在导致的错误），如下处理
        if (null != www.error)
        {
            Debug.LogWarning("error = " + www.error);
            Debug.Log(szWWWPath);
            yield break;
        }

        string szContext = www.text;
        if (null == szContext || szContext.Length == 0)
        {
            yield break;
        }

        // Lines are split on newline and stray carriage returns are removed, so files with either
        // line ending parse alike.
        string[] szLines = szContext.Split('\n');
        string[] szSplit = null;

        int iParse = 0;

        int iID = 0;

        int iMinSplit = 6;

        foreach (string szLine in szLines)
        {
            szSplit = szLine.Replace("\r", string.Empty).Split('\t');

            // A row needs an integer ID and at least five more fields; other rows, including blank
            // lines, are skipped. Each of the five values that fails to parse is stored as 1, and
            // a repeated ID makes Dictionary.Add throw.
            if (szSplit.Length >= iMinSplit && int.TryParse(szSplit[0], out iID))
            {
                List<int> list = new List<int>();
                for (int i = 1; i < iMinSplit; i++)
                {
                    if (int.TryParse(szSplit[i], out iParse))
                    {
                        list.Add(iParse);
                    }
                    else
                    {
                        list.Add(1);
                    }
                }
                m_dNextLevelExp.Add(iID, list.ToArray());
            }
        }
    }

    public IEnumerator LoadMonster()
    {
        m_dMonsterData = new Dictionary<int, MonsterData>();

        string szWWWPath = WWWManager.getWWWLoadingPath(eResourceType.DATA, "MonsterData", eAssetType.TEXT);

        WWW www = new WWW(szWWWPath);
        if (null == www)
        {
            Debug.LogWarning("[MonsterManager] null www " + szWWWPath);
            yield break;
        }

        while (!www.isDone)
        {
            yield return false;
        }

        //www下载过程中若遇到错误（其中包括因为资源不存在导致的错误），如下处理
        if (null != www.error)
        {
            Debug.LogWarning("error = " + www.error);
            Debug.Log(szWWWPath);
            yield break;
        }

        string szContext = www.text;
        if (null == szContext || szContext.Length == 0)
        {
            yield break;
        }

        // The file is read in blocks of six lines. The first is a header line with ID, name, total
        // count, heart, gold and name-card texture, followed by five growth lines in growth order.
        string[] szLines = szContext.Split('\n');
        string[] szSplit = null;

        int iParse = 0;
        int iGrowthCount = 5;

        MonsterData data = null;
        MonsterGrowthData growthData = null;

        int iMinSplit = iGrowthCount + 1;

        int iLineNoTmp = 0;

        int iLineNo = 0;

        // Only whole blocks are read: with 12 lines, blocks start at 0 and 6, since 6 + 5 < 12;
        // with 11 lines, the second block is dropped.
        while (iLineNo + iGrowthCount < szLines.Length)
        {
            data = new MonsterData();
            data.arMonGrowthData = new MonsterGrowthData[iGrowthCount];

            szSplit = szLines[iLineNo].Replace("\r", string.Empty).Split('\t');

            // A header with five or fewer fields ends parsing, so a short or blank line stops all
            // later blocks.
            if (szSplit.Length <= 5)
            {
                break;
            }

            int iID = 0;
            // Header numbers that fail to parse stay 0, since TryParse writes 0 on failure;
            // Monster later treats a zero total as 100.
            int.TryParse(szSplit[0], out iID);
            data.szName = szSplit[1];
            int.TryParse(szSplit[2], out data.iTotalCount);
            int.TryParse(szSplit[3], out data.iHeart);
            int.TryParse(szSplit[4], out data.iGold);
            data.szNameCardTex = szSplit[5];

            // The growth lines start right after the header, and the cursor moves past the whole
            // block before they are parsed.
            iLineNoTmp = iLineNo + 1;

            iLineNo += iGrowthCount + 1;

            for (int i = 0; i < iGrowthCount; i++)
            {
                data.arMonGrowthData[i] = new MonsterGrowthData();

                szSplit = szLines[i + iLineNoTmp].Replace("\r", string.Empty).Split('\t');

                // Fields 0 to 4 are read unconditionally, so every growth line needs at least five
                // fields. Ratio values are percentages scaled by 0.01, so 35 becomes 0.35, and
                // unparsable ones stay 0.
                data.arMonGrowthData[i].szTex = szSplit[0];
                if (int.TryParse(szSplit[1], out iParse))
                {
                    data.arMonGrowthData[i].rRatio.x = 0.01f * iParse;
                }
                if (int.TryParse(szSplit[2], out iParse))
                {
                    data.arMonGrowthData[i].rRatio.y = 0.01f * iParse;
                }
                if (int.TryParse(szSplit[3], out iParse))
                {
                    data.arMonGrowthData[i].rRatio.width = 0.01f * iParse;
                }
                if (int.TryParse(szSplit[4], out iParse))
                {
                    data.arMonGrowthData[i].rRatio.height = 0.01f * iParse;
                }

                // The eye (fields 5 to 11), cup (12 to 16) and cup back (17 to 21) groups are
                // optional. Each is read only when the line reaches that group's last field;
                // missing groups leave null strings and zero rects.
                if (szSplit.Length > 11)
                {
                    data.arMonGrowthData[i].arszEyeTex = new string[2];
                    data.arMonGrowthData[i].arszEyeTex[0] = szSplit[5];
                    data.arMonGrowthData[i].arszEyeTex[1] = szSplit[6];
                    data.arMonGrowthData[i].szEyeHappyTex = szSplit[7];
                    if (int.TryParse(szSplit[8], out iParse))
                    {
                        data.arMonGrowthData[i].rEyeRatio.x = 0.01f * iParse;
                    }
                    if (int.TryParse(szSplit[9], out iParse))
                    {
                        data.arMonGrowthData[i].rEyeRatio.y = 0.01f * iParse;
                    }
                    if (int.TryParse(szSplit[10], out iParse))
                    {
                        data.arMonGrowthData[i].rEyeRatio.width = 0.01f * iParse;
                    }
                    if (int.TryParse(szSplit[11], out iParse))
                    {
                        data.arMonGrowthData[i].rEyeRatio.height = 0.01f * iParse;
                    }
                }

                if (szSplit.Length > 16)
                {
                    data.arMonGrowthData[i].szCupTex = szSplit[12];
                    if (int.TryParse(szSplit[13], out iParse))
                    {
                        data.arMonGrowthData[i].rCupRatio.x = 0.01f * iParse;
                    }
                    if (int.TryParse(szSplit[14], out iParse))
                    {
                        data.arMonGrowthData[i].rCupRatio.y = 0.01f * iParse;
                    }
                    if (int.TryParse(szSplit[15], out iParse))
                    {
                        data.arMonGrowthData[i].rCupRatio.width = 0.01f * iParse;
                    }
                    if (int.TryParse(szSplit[16], out iParse))
                    {
                        data.arMonGrowthData[i].rCupRatio.height = 0.01f * iParse;
                    }
                }

                if (szSplit.Length > 21)
                {
                    data.arMonGrowthData[i].szCupBack = szSplit[17];
                    if (int.TryParse(szSplit[18], out iParse))
                    {
                        data.arMonGrowthData[i].rCupBackRatio.x = 0.01f * iParse;
                    }
                    if (int.TryParse(szSplit[19], out iParse))
                    {
                        data.arMonGrowthData[i].rCupBackRatio.y = 0.01f * iParse;
                    }
                    if (int.TryParse(szSplit[20], out iParse))
                    {
                        data.arMonGrowthData[i].rCupBackRatio.width = 0.01f * iParse;
                    }
                    if (int.TryParse(szSplit[21], out iParse))
                    {
                        data.arMonGrowthData[i].rCupBackRatio.height = 0.01f * iParse;
                    }
                }
            }

            // A repeated monster ID makes Add throw, which ends the coroutine.
            m_dMonsterData.Add(iID, data);

            Debug.Log("[MonsterManager] iID " + iID + " szNameCardTex " + data.szNameCardTex);
        }
    }

    public static MonsterData GetMonsterData(int iID)
    {
        // Returns null before LoadMonster has run and for unknown IDs.
        if (null == m_dMonsterData)
        {
            return null;
        }

        if (m_dMonsterData.ContainsKey(iID))
        {
            return m_dMonsterData[iID];
        }
        return null;
    }

    #endregion
}
