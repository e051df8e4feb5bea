/*
 * Builds a horizontally centered hint bar from the BTN_HINT layout data: a background, an optional
 * stem of two labels plus text, an optional O button with caption, and an optional X button with
 * caption. An optional group is left null when its string is null or empty, and every later method
 * checks for null. The constructor first sums the widths of the groups that are present, then
 * walks left to right from the centered start to place each element. Measuring and placing
 * therefore must use the same widths. Clicks reach the caller's parameterless callbacks through
 * OnO and OnX.
 */
using UnityEngine;

public class GUIPartButtonHint
{
    public delegate void OnHit();
    OnHit m_onO;
    OnHit m_onX;

    GUIUtilLabel m_lBg;

    GUIUtilLabel m_lStem;
    GUIUtilLabel m_lStem2;
    GUIUtilLabel m_lStemText;

    GUIUtilButton m_lO;
    GUIUtilLabel m_lOText;

    GUIUtilButton m_lX;
    GUIUtilLabel m_lXText;

    public GUIPartButtonHint(TextureLoader loader, string szStem, string szO, string szX, OnHit onO, OnHit onX)
    {
        m_onO = onO;
        m_onX = onX;

        // The "bg" entry is always read; the other keys are needed only for groups that are shown,
        // and a missing key makes the dictionary indexer throw.
        var dic = GUIManager.GetData(eGUIName.BTN_HINT);
        float fTotalWidth = 0;
        // Gap after each group, 1% of the screen width.
        float fSpace = Screen.width * 0.01f;

        m_lBg = new GUIUtilLabel(dic["bg"], loader, true);

        if (null == szStem || szStem.Length <= 0)
        {
            m_lStem = null;
            m_lStem2 = null;
            m_lStemText = null;
        }
        else
        {
            m_lStem = new GUIUtilLabel(dic["stem"], loader, false);
            m_lStem2 = new GUIUtilLabel(dic["stem2"], loader, false);
            m_lStemText = new GUIUtilLabel(dic["stemText"], loader, false);
            m_lStemText.Text = szStem;

            // Text parts are measured by their text width, not by their layout rect.
            fTotalWidth += m_lStem.Rect.width + m_lStemText.TextWidth + m_lStem2.Rect.width + fSpace;
        }

        if (null == szO || szO.Length <= 0)
        {
            m_lO = null;
            m_lOText = null;
        }
        else
        {
            m_lO = new GUIUtilButton(dic["o"], loader, false);
            m_lOText = new GUIUtilLabel(dic["oText"], loader, false);
            m_lOText.Text = szO;

            // Makes the button square by using its height as its width.
            m_lO.Rect = new UnityEngine.Rect(m_lO.Rect.x, m_lO.Rect.y, m_lO.Rect.height, m_lO.Rect.height);
            fTotalWidth += m_lO.Rect.width + m_lOText.TextWidth + fSpace;
            m_lO.SetOnClick(OnO, eAudioName.CLICK);
        }

        if (null == szX || szX.Length <= 0)
        {
            m_lX = null;
            m_lXText = null;
        }
        else
        {
            m_lX = new GUIUtilButton(dic["x"], loader, false);
            m_lXText = new GUIUtilLabel(dic["xText"], loader, false);
            m_lXText.Text = szX;

            m_lX.Rect = new UnityEngine.Rect(m_lX.Rect.x, m_lX.Rect.y, m_lX.Rect.height, m_lX.Rect.height);
            fTotalWidth += m_lX.Rect.width + m_lXText.TextWidth + fSpace;
            m_lX.SetOnClick(OnX, eAudioName.CLICK);
        }

        // Example on a 1000-wide screen with a gap of 10: the O and X groups are each a 40-wide
        // button plus 60-wide text, for a total of 220. The row starts at 390, O text at 430, X at
        // 500 and X text at 540.
        float fLeft = (Screen.width - fTotalWidth) * 0.5f;
        if (null != m_lStem)
        {
            m_lStem.Rect = new Rect(fLeft, m_lStem.Rect.y, m_lStem.Rect.width, m_lStem.Rect.height);
            fLeft += m_lStem.Rect.width;
            m_lStem2.Rect = new Rect(fLeft, m_lStem2.Rect.y, m_lStem2.Rect.width, m_lStem2.Rect.height);
            fLeft += m_lStem2.Rect.width;
            // The text rect width is reset to the measured text width so the next element follows
            // it directly.
            m_lStemText.Rect = new Rect(fLeft, m_lStemText.Rect.y, m_lStemText.TextWidth, m_lStemText.Rect.height);
            fLeft += m_lStemText.Rect.width + fSpace;
        }

        if (null != m_lO)
        {
            m_lO.Rect = new Rect(fLeft, m_lO.Rect.y, m_lO.Rect.width, m_lO.Rect.height);
            fLeft += m_lO.Rect.width;
            m_lOText.Rect = new Rect(fLeft, m_lOText.Rect.y, m_lOText.TextWidth, m_lOText.Rect.height);
            fLeft += m_lOText.Rect.width + fSpace;
        }

        if (null != m_lX)
        {
            m_lX.Rect = new Rect(fLeft, m_lX.Rect.y, m_lX.Rect.width, m_lX.Rect.height);
            fLeft += m_lX.Rect.width;
            m_lXText.Rect = new Rect(fLeft, m_lXText.Rect.y, m_lXText.TextWidth, m_lXText.Rect.height);
            fLeft += m_lXText.Rect.width + fSpace;
        }
    }

    /// <summary>
    /// Adapts the EventArgs click signature to the parameterless callback; a null callback is
    /// ignored.
    /// </summary>
    void OnO(EventArgs e)
    {
        if (null != m_onO)
        {
            m_onO();
        }
    }

    void OnX(EventArgs e)
    {
        if (null != m_onX)
        {
            m_onX();
        }
    }

    public void Draw()
    {
        // The background is drawn first so the buttons and labels after it appear on top.
        if (null != m_lBg)
        {
            m_lBg.Draw();
        }

        if (null != m_lX)
        {
            m_lX.Draw();
        }
        if (null != m_lXText)
        {
            m_lXText.Draw();
        }
        if (null != m_lO)
        {
            m_lO.Draw();
        }
        if (null != m_lOText)
        {
            m_lOText.Draw();
        }
        if (null != m_lStem)
        {
            m_lStem.Draw();
        }
        if (null != m_lStem2)
        {
            m_lStem2.Draw();
        }
        if (null != m_lStemText)
        {
            m_lStemText.Draw();
        }
    }

    public void DestroyUtil()
    {
        // Releases each part that exists; the fields keep their references.
        if (null != m_lBg)
        {
            m_lBg.DestroyUtil();
        }

        if (null != m_lX)
        {
            m_lX.DestroyUtil();
        }
        if (null != m_lXText)
        {
            m_lXText.DestroyUtil();
        }
        if (null != m_lO)
        {
            m_lO.DestroyUtil();
        }
        if (null != m_lOText)
        {
            m_lOText.DestroyUtil();
        }
        if (null != m_lStem)
        {
            m_lStem.DestroyUtil();
        }
        if (null != m_lStem2)
        {
            m_lStem2.DestroyUtil();
        }
        if (null != m_lStemText)
        {
            m_lStemText.DestroyUtil();
        }
    }
}
