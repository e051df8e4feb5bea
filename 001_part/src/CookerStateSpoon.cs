/*
 * Two cooker states, a normal and a hard variant, share one per-frame routine and differ only in
 * where they hand control. Update takes the stirring speed and the monster width, slides two
 * mirrored rects outward and flips a side flag at random intervals. It then advances a phase that
 * plays a click once per cycle, and calls the shared change-state callback when speed crosses a
 * threshold. OnLevelUp moves either state to its wave counterpart once the monster reaches CHILD
 * or ADULT.
 */
using UnityEngine;

class CSpoonState : CCookerState
{
    public CSpoonState()
    {
        fRate = 0.2f;

        // The two rects mirror each other about the screen's horizontal center: at 1920x1080 the
        // right one spans x 808.8 to 1348.8, and the left one, with its negative width, spans from
        // 1111.2 back to 571.2.
        rCurrentRight = rOriRight = new Rect(0.5f * Screen.width - 0.14f * Screen.height, 0.299f * Screen.height, 0.5f * Screen.height, 0.5f * Screen.height);
        rCurrentLeft = rOriLeft = new Rect(0.5f * Screen.width + 0.14f * Screen.height, 0.299f * Screen.height, -0.5f * Screen.height, 0.5f * Screen.height);
    }

    public override void Update(float fSpeed, float fMonWidth)
    {
        // The offsets are applied to the saved originals each frame, so they replace rather than
        // accumulate; a wider monster pushes the right rect right and the left rect left.
        rCurrentRight.x = rOriRight.x + fMonWidth;
        rCurrentLeft.x = rOriLeft.x - fMonWidth;

        if (Time.time > fNextLeftTime)
        {
            bIsLeft = !bIsLeft;
            fNextLeftTime = Time.time + Random.Range(fNextLeftIntervalMin, fNextLeftIntervalMax);
        }

        fCurrent += Mathf.Min(0.08f, fSpeed);
        // Repeat wraps the phase into [0, 1) and rounding splits it into two halves. The click
        // sounds only on entering the upper half, so at the 0.08 cap one click plays about every
        // 12.5 calls.
        int iTmp = Mathf.RoundToInt(Mathf.Repeat(fCurrent, 1f));
        if (iTmp != iCurrent)
        {
            iCurrent = iTmp;
            if (iCurrent == 1)
            {
                AudioManager.Play(eAudioName.CLICK, true);
            }
        }

        if (fSpeed > 0.8f)
        {
            m_onChangeState(eCookerState.SPOON_HARD);
        }
        else if (fSpeed < 0.1f)
        {
            m_onChangeState(eCookerState.NORMAL);
        }
    }

    public override void OnLevelUp(eMonsterGrowth eGrowth)
    {
        // CHILD or ADULT switches to the wave state without storing the growth; any other new
        // growth is only recorded.
        if (eGrowth != m_eCurrentGrowth)
        {
            if (eGrowth == eMonsterGrowth.CHILD || eGrowth == eMonsterGrowth.ADULT)
            {
                m_onChangeState(eCookerState.WAVE);
            }
            else
            {
                m_eCurrentGrowth = eGrowth;
            }
        }
    }
}

class CSpoonHardState : CCookerState
{
    public CSpoonHardState()
    {
        fRate = 0.2f;

        rCurrentRight = rOriRight = new Rect(0.5f * Screen.width - 0.14f * Screen.height, 0.299f * Screen.height, 0.5f * Screen.height, 0.5f * Screen.height);
        rCurrentLeft = rOriLeft = new Rect(0.5f * Screen.width + 0.14f * Screen.height, 0.299f * Screen.height, -0.5f * Screen.height, 0.5f * Screen.height);
    }

    public override void Update(float fSpeed, float fMonWidth)
    {
        rCurrentRight.x = rOriRight.x + fMonWidth;
        rCurrentLeft.x = rOriLeft.x - fMonWidth;

        if (Time.time > fNextLeftTime)
        {
            bIsLeft = !bIsLeft;
            fNextLeftTime = Time.time + Random.Range(fNextLeftIntervalMin, fNextLeftIntervalMax);
        }

        fCurrent += Mathf.Min(0.08f, fSpeed);
        int iTmp = Mathf.RoundToInt(Mathf.Repeat(fCurrent, 1f));
        if (iTmp != iCurrent)
        {
            iCurrent = iTmp;
            if (iCurrent == 1)
            {
                AudioManager.Play(eAudioName.CLICK, true);
            }
        }

        // A speed of exactly 0.8 keeps the hard state, while the normal state enters it only above
        // 0.8.
        if (fSpeed < 0.8f)
        {
            m_onChangeState(eCookerState.SPOON);
        }
    }
    public override void OnLevelUp(eMonsterGrowth eGrowth)
    {
        if (eGrowth != m_eCurrentGrowth)
        {
            Debug.LogError(m_eCurrentGrowth);
            if (eGrowth == eMonsterGrowth.CHILD || eGrowth == eMonsterGrowth.ADULT)
            {
                m_onChangeState(eCookerState.WAVE_HARD);
            }
            else
            {
                m_eCurrentGrowth = eGrowth;
            }
            Debug.LogError(eGrowth);
        }
    }
}
