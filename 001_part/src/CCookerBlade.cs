/*
 * Draws an animated sprite as a small state machine. CCookerState holds a frame index into arTex
 * and a mirrored pair of left and right draw rects, and each subclass's Update moves those rects
 * and then animates or checks its state. The owner calls Update and then Draw each frame.
 * CNormalState asks for a change of state through m_onChangeState instead of switching itself, so
 * that delegate must be set before its Update runs. All rects are sized from the screen when the
 * object is constructed.
 */
using UnityEngine;

class CCookerState
{
    public float fNextLeftIntervalMin = 0.5f;
    public float fNextLeftIntervalMax = 2.0f;
    public float fNextLeftIntervalStart = 2.0f;
    public float fCurrent = 0;
    public int iCurrent = 0;
    public float fRate = 0.2f;
    public Rect rCurrentRight = new Rect((0.5f) * Screen.width, (0.4f) * Screen.height, (0.28f) * Screen.height, (0.5f) * Screen.height);
    /// <summary>
    /// The left rect has a negative width, so it spans leftwards from the same x and mirrors the
    /// right rect.
    /// </summary>
    public Rect rCurrentLeft = new Rect((0.5f) * Screen.width, (0.4f) * Screen.height, (-0.28f) * Screen.height, (0.5f) * Screen.height);
    public Rect rOriRight = new Rect((0.5f) * Screen.width, (0.4f) * Screen.height, (0.28f) * Screen.height, (0.5f) * Screen.height);
    public Rect rOriLeft = new Rect((0.5f) * Screen.width, (0.4f) * Screen.height, (-0.28f) * Screen.height, (0.5f) * Screen.height);
    public Texture2D[] arTex;
    public bool bIsLeft;
    public eMonsterGrowth m_eCurrentGrowth;
    public delegate void OnChangeState(eCookerState eState);
    public OnChangeState m_onChangeState = null;
    public float fNextLeftTime = Time.time + 2.0f;

    public CCookerState()
    {
        Debug.Log("!!!");
    }

    public virtual void Update(float fSpeed, float fMonWidth) { }

    /// <summary>
    /// bIsLeft picks the rect. A null texture at iCurrent is skipped, but iCurrent must still lie
    /// within arTex.
    /// </summary>
    public virtual void Draw()
    {
        if (bIsLeft)
        {
            if (null != arTex[iCurrent])
            {
                GUI.DrawTexture(rCurrentLeft, arTex[iCurrent]);
            }
        }
        else
        {
            if (null != arTex[iCurrent])
            {
                GUI.DrawTexture(rCurrentRight, arTex[iCurrent]);
            }   
        }
    }

    public virtual void OnLevelUp(eMonsterGrowth eGrowth) { }
}

class CNormalState : CCookerState
{
    public CNormalState()
    {
        rCurrentRight = rOriRight = new Rect((0.5f) * Screen.width + (0.08f) * Screen.height, (0.3f - 0.001f) * Screen.height, (0.28f) * Screen.height, (0.5f) * Screen.height);
        rCurrentLeft = rOriLeft = new Rect((0.5f) * Screen.width - (0.08f) * Screen.height, (0.3f - 0.001f) * Screen.height, (-0.28f) * Screen.height, (0.5f) * Screen.height);
    }

    public override void Update(float fSpeed, float fMonWidth)
    {
        // Offsets come from the untouched original rects, so they never accumulate: with a width
        // of 100 px, the right sprite sits 100 px right of its start and the left sprite 100 px
        // left.
        rCurrentRight.x = rOriRight.x + fMonWidth;
        rCurrentLeft.x = rOriLeft.x - fMonWidth;
        // Above a speed of 0.1 this state asks to be replaced: any of the three egg stages maps to
        // SPOON, and every other growth maps to WAVE.
        if (fSpeed > 0.1f)
        {
            if ((m_eCurrentGrowth == eMonsterGrowth.EGG) || (m_eCurrentGrowth == eMonsterGrowth.EGG_1) || (m_eCurrentGrowth == eMonsterGrowth.EGG_2))
            {
                m_onChangeState(eCookerState.SPOON);   
            }
            else
            {
                m_onChangeState(eCookerState.WAVE);
            }            
        }
    }

    public override void OnLevelUp(eMonsterGrowth eGrowth)
    {
        if (eGrowth != m_eCurrentGrowth)
        {
            m_eCurrentGrowth = eGrowth;
        }
    }
}

class CHurrayState : CCookerState
{
    public CHurrayState()
    {
        fRate = 0.03f;
        rCurrentRight = rOriRight = new Rect((0.5f) * Screen.width + (0.09f) * Screen.height, (0.3f - 0.001f) * Screen.height, (0.28f) * Screen.height, (0.5f) * Screen.height);
        rCurrentLeft = rOriLeft = new Rect((0.5f) * Screen.width - (0.09f) * Screen.height, (0.3f - 0.001f) * Screen.height, (-0.28f) * Screen.height, (0.5f) * Screen.height);
    }

    public override void Update(float fSpeed, float fMonWidth)
    {
        rCurrentRight.x = rOriRight.x + fMonWidth;
        rCurrentLeft.x = rOriLeft.x - fMonWidth;
        // fCurrent grows by 0.03 per call, and its rounded fraction picks frame 0 or 1: 0.51 gives
        // 1, and 1.02 wraps to 0.02 and gives 0. So arTex needs two frames, and each frame lasts
        // about 17 calls.
        fCurrent += fRate;
        iCurrent = Mathf.RoundToInt(Mathf.Repeat(fCurrent, 1.0f));
    }

    public override void OnLevelUp(eMonsterGrowth eGrowth)
    {
    }
}
