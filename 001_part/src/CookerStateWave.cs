/*
 * Two cooker states, a normal and a hard wave variant, run the same per-frame routine as the spoon
 * states but with narrower rects and a wave sound. Update slides the mirrored rects by the monster
 * width, toggles the side flag on a random timer, and advances the phase by speed times fRate.
 * Speed above 0.8 moves the normal state to the hard one, below 0.8 moves it back, and below 0.1
 * drops the normal state to NORMAL.
 */
using UnityEngine;

class CWaveState : CCookerState
{
    public CWaveState()
    {
        fRate = 0.1f;
        // Each rect is 0.3 of the screen height wide, and their x origins sit 0.2 of the height
        // apart, mirrored about the horizontal center.
        rCurrentRight = rOriRight = new Rect(0.5f * Screen.width - 0.1f * Screen.height, 0.299f * Screen.height, 0.3f * Screen.height, 0.5f * Screen.height);
        rCurrentLeft = rOriLeft = new Rect(0.5f * Screen.width + 0.1f * Screen.height, 0.299f * Screen.height, -0.3f * Screen.height, 0.5f * Screen.height);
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

        // Unlike the spoon states, the step scales with speed instead of being capped: at speed
        // 0.5 and rate 0.1 the phase advances 0.05 per call, giving one wave sound every 20 calls.
        fCurrent += fSpeed * fRate;
        int iTmp = Mathf.RoundToInt(Mathf.Repeat(fCurrent, 1f));
        if (iTmp != iCurrent)
        {
            iCurrent = iTmp;
            if (iCurrent == 1)
            {
                AudioManager.Play(eAudioName.WAVE, true);
            }
        }

        if (fSpeed > 0.8f)
        {
            m_onChangeState(eCookerState.WAVE_HARD);
        }
        else if (fSpeed < 0.1f)
        {
            m_onChangeState(eCookerState.NORMAL);
        }
    }
}

class CWaveHardState : CCookerState
{
    public CWaveHardState()
    {
        fRate = 0.1f;
        rCurrentRight = rOriRight = new Rect(0.5f * Screen.width - 0.1f * Screen.height, 0.299f * Screen.height, 0.3f * Screen.height, 0.5f * Screen.height);
        rCurrentLeft = rOriLeft = new Rect(0.5f * Screen.width + 0.1f * Screen.height, 0.299f * Screen.height, -0.3f * Screen.height, 0.5f * Screen.height);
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

        fCurrent += fSpeed * fRate;
        int iTmp = Mathf.RoundToInt(Mathf.Repeat(fCurrent, 1f));
        if (iTmp != iCurrent)
        {
            iCurrent = iTmp;
            if (iCurrent == 1)
            {
                AudioManager.Play(eAudioName.WAVE, true);
            }
        }

        if (fSpeed < 0.8f)
        {
            m_onChangeState(eCookerState.WAVE);
        }
    }
}
