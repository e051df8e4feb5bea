/*
 * Tracks one monster's remaining hits and turns them into a growth level and a display size. The
 * constructor derives the percent done from hits left over the data's total, picks the level whose
 * threshold is not yet reached, and sets the size. Each Click or Cut lowers the count and
 * recomputes the percent, then grows the size within the level, levels up, or finishes at zero.
 * Callers hook in through the finish, birth, level-up and click delegates and read results through
 * the properties.
 */
using UnityEngine;

public class Monster
{
    public enum eIdleType
    {
        BREATH,
        FLOAT
    }

    public delegate void OnEvent();

    public OnEvent m_onFinish;
    public OnEvent m_onBirth;

    /// <summary>
    /// Two listener slots each for level-up and click; every non-null slot is called in index
    /// order.
    /// </summary>
    public OnEvent[] m_arOnLevelUp = new OnEvent[2];
    public OnEvent[] m_arOnClick = new OnEvent[2];

    public MonsterData m_data;

    protected int m_iID;
    protected eIdleType m_eIdleType;
    protected eMonsterGrowth m_eGrowthState;

    protected float m_fSize = 1f;
    protected float m_fOriSize = 1f;
    protected float m_fTargetSize = 1f;

    protected int m_iHitLeft = 100;

    /// <summary>
    /// Level i lasts until the percent reaches entry i, and within it the size moves from the base
    /// table value toward the target value. Level 3, for example, drops to 0.4 on entry and grows
    /// to 0.6 by 80%.
    /// </summary>
    protected float[] m_arfNextLevelPercent = new float[] { 0.12f, 0.3f, 0.45f, 0.8f, 1f };
    protected float[] m_arfSize = new float[] { 0.55f, 0.55f, 0.55f, 0.4f, 1f };
    protected float[] m_arfTargetSize = new float[] { 0.55f, 0.55f, 0.55f, 0.6f, 1f };

    public Texture[] m_arTexNormal;

    protected int m_iLevel;
    protected float m_fPercent;
    protected float m_fLevelPercentLength;
    protected float m_fNextLevelPercent;
    protected float m_fTotalCount;
    private bool m_bIsSell;

    public Monster(int iID, MonsterData data, int iCountLeft = -1)
    {
        m_iID = iID;
        m_data = data;

        if (null == m_data)
        {
            Debug.LogError("null data " + m_iID);
            // Without data the total is 100, so later divisions stay defined; the level fields
            // keep their defaults.
            m_fTotalCount = 100;
            return;
        }

        // A count of zero or less means a fresh monster with the data's full total.
        if (0 >= iCountLeft)
        {
            m_iHitLeft = m_data.iTotalCount;
        }
        else
        {
            m_iHitLeft = iCountLeft;
        }

        Debug.LogError(m_iHitLeft);

        // A total of 0 in the data is replaced by 100 to avoid dividing by zero; for example, a
        // total of 100 with 65 left gives a percent of 0.35.
        m_fTotalCount = 0 == m_data.iTotalCount ? 100 : m_data.iTotalCount;

        m_fPercent = 1f - m_iHitLeft / m_fTotalCount;

        m_iLevel = 0;
        // Picks the first level whose threshold the percent has not reached yet; e.g. 35% gives
        // level 2, and a fresh monster at 0% stays at level 0.
        for (int i = 0; i < m_arfNextLevelPercent.Length; i++)
        {
            if (m_fPercent < m_arfNextLevelPercent[i])
            {
                m_iLevel = i;
                break;
            }
        }

        m_fNextLevelPercent = m_arfNextLevelPercent[m_iLevel];
        m_fTargetSize = m_arfTargetSize[m_iLevel];

        m_eGrowthState = (eMonsterGrowth)m_iLevel;

        m_fOriSize = m_arfSize[m_iLevel];
        // Level 0 starts at 0%, so its span is its own threshold. Later levels span the gap
        // between consecutive thresholds; level 3, for example, runs from 0.45 to 0.8, a span of
        // 0.35.
        if(0 == m_iLevel)
        {
            m_fLevelPercentLength = m_arfNextLevelPercent[0];
        }
        else
        {
            m_fLevelPercentLength = m_arfNextLevelPercent[m_iLevel] - m_arfNextLevelPercent[m_iLevel - 1];
        }

        // The same size as Click gives for this percent.
        m_fSize = Mathf.Lerp(m_fTargetSize, m_fOriSize, (m_fNextLevelPercent - m_fPercent) / m_fLevelPercentLength);
    }

    public void Cut(int iCount = 10)
    {
        // A count above one removes all hits but one directly and lets Click take the last, so the
        // finish and level checks run only once. With 50 left, Cut(10) gives 41 and then 40; zero
        // or negative counts do nothing.
        if (1 == iCount)
        {
            Click();
        }
        else if(1 < iCount)
        {
            m_iHitLeft = m_iHitLeft - iCount + 1;
            Click();
        }
    }

    #region Public Methord

    public void Click()
    {
        bool bIsForeachClick = true;

        // Once finished, a click changes nothing but still notifies the click listeners.
        if (m_bIsSell)
        {

        }
        else
        {
            m_iHitLeft--;

            if (m_iHitLeft <= 0)
            {
                Finish();

            }
            else
            {
                m_fPercent = 1f - m_iHitLeft / m_fTotalCount;
                if (m_fPercent >= m_fNextLevelPercent)
                {
                    Debug.Log(m_fPercent + " " + m_fNextLevelPercent);
                    bIsForeachClick = false;
                    LevelUp();
                }
                else
                {
                    // Lerp clamps its factor to [0, 1]: at level 3 with a percent of 0.625, the
                    // factor is (0.8 - 0.625) / 0.35 = 0.5, giving a size of 0.5.
                    m_fSize = Mathf.Lerp(m_fTargetSize, m_fOriSize, (m_fNextLevelPercent - m_fPercent) / m_fLevelPercentLength);
                }
            }
        }

        // A click that levels up notifies level-up or birth listeners instead of click listeners.
        // A finishing click notifies the click listeners after the finish callback.
        if (bIsForeachClick)
        {
            for (int i = 0; i < m_arOnClick.Length; i++)
            {
                if (null != m_arOnClick[i])
                {
                    m_arOnClick[i]();
                }
            }
        }
    }

    private void Finish()
    {
        m_bIsSell = true;
        Debug.Log("finish");
        if (null != m_onFinish)
        {
            m_onFinish();
        }
    }

    private void LevelUp()
    {
        // The level index also serves as the eMonsterGrowth value, so the enum's order must follow
        // the tables.
        m_iLevel++;

        eMonsterGrowth eLastGrowth = m_eGrowthState;

        m_eGrowthState = (eMonsterGrowth)m_iLevel;
        m_fNextLevelPercent = m_arfNextLevelPercent[m_iLevel];
        m_fTargetSize = m_arfTargetSize[m_iLevel];
        m_fOriSize = m_arfSize[m_iLevel];
        m_fLevelPercentLength = m_arfNextLevelPercent[m_iLevel] - m_arfNextLevelPercent[m_iLevel - 1];

        m_fSize = Mathf.Lerp(m_fTargetSize, m_fOriSize, (m_fNextLevelPercent - m_fPercent) / m_fLevelPercentLength);

        // Crossing from EGG_2 to CHILD calls only the birth callback, skipping the level-up
        // listeners.
        if (eMonsterGrowth.EGG_2 == eLastGrowth && eMonsterGrowth.CHILD == m_eGrowthState)
        {
            if (null != m_onBirth)
            {
                m_onBirth();
            }
        }
        else
        {
            for (int i = 0; i < m_arOnLevelUp.Length; i++)
            {
                if (null != m_arOnLevelUp[i])
                {
                    m_arOnLevelUp[i]();
                }
            }
        }
    }

    #endregion

    #region Public Property

    public MonsterGrowthData GetCurrentGrowthData()
    {
        return GetGrowthData(m_eGrowthState);
    }

    public MonsterGrowthData GetGrowthData(eMonsterGrowth eState)
    {
        if (null == m_data)
        {
            return null;
        }

        if (null == m_data.arMonGrowthData)
        {
            return null;
        }

        // The growth enum value indexes the data's growth array; values past its end give null.
        int iIndex = (int)eState;

        if (iIndex < m_data.arMonGrowthData.Length)
        {
            return m_data.arMonGrowthData[iIndex];
        }

        return null;
    }

    public int Count
    {
        get { return m_iHitLeft; }
    }

    public eMonsterGrowth GrowthState
    {
        get { return m_eGrowthState; }
    }

    public MonsterData Data
    {
        get { return m_data; }
    }

    public float Size
    {
        get { return m_fSize; }
    }

    public float NextLevelSize
    {
        get { return m_fTargetSize; }
    }

    public float TargetSize
    {
        get { return m_fTargetSize; }
    }

    public int ID
    {
        get { return m_iID; }
    }

    public float Percent
    {
        get { return m_fPercent; }
    }

    public bool IsSelled
    {
        get { return m_bIsSell; }
    }

    #endregion
}


public class MonsterGrowthData
{
    public Rect rRatio;
    public string szTex;

    public Rect rEyeRatio;
    public string[] arszEyeTex;
    public string szEyeHappyTex;

    public Rect rCupRatio;
    public string szCupTex;

    public Rect rCupBackRatio;
    public string szCupBack;

    public void Log()
    {
        Debug.Log("====== " + szTex + " ====== ");
        Debug.Log("\t" + rRatio);
        Debug.Log("\t" + rCupRatio);
        Debug.Log("\t" + szCupTex);
        Debug.Log("\t" + rEyeRatio);
        Debug.Log("\t" + arszEyeTex);
        Debug.Log("\t" + szEyeHappyTex);
        Debug.Log("\t" + rCupBackRatio);
        Debug.Log("\t" + szCupBack);
        if (null != arszEyeTex)
        {
            foreach (string v in arszEyeTex)
            {
                Debug.Log("\t\t" + v);
            }
        }
    }
}
