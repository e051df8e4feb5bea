/*
 * Draws an integer as a row of digit textures inside a rectangle, using one texture per digit 0 to
 * 9 that the TextureLoader delivers asynchronously. The constructor splits the rectangle into
 * equal slots. UpdateCount turns the value into per-digit indices in m_iCurrentNums and positions
 * in m_digitRects, and Draw reads both each frame. With show-zero on, the row has a fixed width
 * and is left-padded with zeros; with it off, only the significant digits are drawn, centered.
 * OnResize recomputes the slot width and forces UpdateCount to rebuild the layout.
 */
using UnityEngine;

public class GUICount : GUIUtil
{
    /// <summary>
    /// Indexed by digit value, so entry 3 is the texture for "3"; an entry stays null until its
    /// load callback arrives.
    /// </summary>
    public Texture2D[] m_textures;
    private Rect[] m_digitRects;

    /// <summary>
    /// Digit value for each drawn position, left to right; Draw uses each entry as an index into
    /// m_textures.
    /// </summary>
    private int[] m_iCurrentNums;
    /// <summary>
    /// Last value passed to UpdateCount, compared against so that unchanged values are skipped.
    /// </summary>
    private int m_iCount;
    private bool m_bIsShowZero;

    /// <summary>
    /// Width of one digit slot, the rectangle width divided by the digit count, e.g. 90 / 3 = 30.
    /// </summary>
    private float m_fWidth = 20;

    public GUICount(GUIData data, TextureLoader texLoader, int iDigit, int iValue, bool bIsShowZero = true)
    {
        m_textures = new Texture2D[10];
        for (int i = 0; i < 10; i++)
        {
            // Each texture name is the style plus the digit, and i comes back to
            // SetIndexedTexture, so loads that finish out of order still land in the right slot.
            texLoader.CoroutineGetTexture(eResourceType.GUI_TEXTURE, data.szStyle + i,
                new TextureLoader.SetIndexedTexture(SetIndexedTexture), i);
        }

        m_rect = data.rect;
        m_iCurrentNums = new int[iDigit];
        m_digitRects = new Rect[iDigit];

        // iDigit fixes the length of m_digitRects for the life of the object.
        m_fWidth = m_rect.width / iDigit;
        EnableShowZero(bIsShowZero);

        // Seeding with -1 lets any starting value other than -1 pass the change check in
        // UpdateCount.
        m_iCount = -1;
        UpdateCount(iValue);
    }

    public void SetIndexedTexture(Texture2D tex, int iIndex)
    {
        m_textures[iIndex] = tex;
    }

    public void EnableShowZero(bool bValue)
    {
        // Setting false only records the mode; the centered layout is built by the next
        // UpdateCount that sees a changed value.
        m_bIsShowZero = bValue;

        if (m_bIsShowZero)
        {
            int iLength = m_digitRects.Length;
            m_iCurrentNums = new int[iLength];

            // Lays the slots edge to edge from the left: with x 100 and slot width 30, they start
            // at 100, 130 and 160.
            Rect tmpRect = new Rect(m_rect.x, m_rect.y, m_fWidth, m_rect.height);
            for (int i = 0; i < iLength; i++)
            {
                m_digitRects[i] = tmpRect;
                tmpRect.x += m_fWidth;
            }
        }
    }

    public override void UpdateUtil()
    {

    }

    public void UpdateCount(int iCurrent)
    {
        if (null == m_digitRects)
        {
            return;
        }

        if (m_iCount != iCurrent)
        {
            m_iCount = iCurrent;

            if (m_bIsShowZero)
            {
                int iShowNum = m_iCount;
                // Negative values are shown as all zeros.
                if (0 > m_iCount)
                {
                    iShowNum = 0;
                }

                string tmp = iShowNum.ToString();
                int iNum = 0;
                // A positive offset is the number of leading zero pads: value 7 with three slots
                // gives "7", offset 2, digits 0, 0, 7.
                int iOffset = m_iCurrentNums.Length - tmp.Length;

                if (iOffset < 0)
                {
                    // Too many digits keeps the rightmost ones: 12345 in three slots becomes
                    // "345".
                    tmp = tmp.Substring(-iOffset, m_iCurrentNums.Length);
                    iOffset = 0;
                }

                for (int i = 0; i < m_iCurrentNums.Length; i++)
                {
                    if (i < iOffset)
                    {
                        m_iCurrentNums[i] = 0;
                    }
                    else if (int.TryParse(tmp[i - iOffset].ToString(), out iNum))
                    {
                        m_iCurrentNums[i] = iNum;
                    }
                    else
                    {
                        m_iCurrentNums[i] = 0;
                    }
                }
            }
            else
            {
                // Zero or a negative value shows a single "0" centered in the rectangle.
                if (0 >= m_iCount)
                {
                    m_iCurrentNums = new int[1];
                    m_iCurrentNums[0] = 0;
                    m_digitRects[0] = new Rect(m_rect.x + (m_rect.width - m_fWidth) * 0.5f, m_rect.y, m_fWidth, m_rect.height);
                }
                else
                {
                    string tmp = m_iCount.ToString();
                    // Resized to the digit count, so Draw shows exactly as many digits as the
                    // value has.
                    m_iCurrentNums = new int[tmp.Length];
                    int iNum = 0;

                    int iLoop = Mathf.Min(tmp.Length, m_iCurrentNums.Length);

                    // Centers the digit run: width 90, slot 30 and value 42 give a start x of x +
                    // (90 - 60) / 2 = x + 15.
                    Rect tmpRect = new Rect(m_rect.x + (m_rect.width - m_fWidth * tmp.Length) * 0.5f, m_rect.y, m_fWidth, m_rect.height);

                    for (int i = 0; i < Mathf.Min(m_digitRects.Length, iLoop); i++)
                    {
                        if (int.TryParse(tmp[i].ToString(), out iNum))
                        {
                            m_iCurrentNums[i] = iNum;
                        }
                        else
                        {
                            m_iCurrentNums[i] = 0;
                        }
                        m_digitRects[i] = tmpRect;
                        tmpRect.x += m_fWidth;
                    }
                }
            }
        }
    }

    public override void Draw()
    {
        int iIndex = 0;

        if (null != m_textures && null != m_iCurrentNums && null != m_digitRects)
        {
            for (int i = 0; i < m_iCurrentNums.Length; i++)
            {
                if (i < m_digitRects.Length)
                {
                    iIndex = m_iCurrentNums[i];
                    // A digit whose texture has not loaded yet is skipped.
                    if (null != m_textures[iIndex])
                    {
                        GUI.DrawTexture(m_digitRects[i], m_textures[iIndex]);
                    }
                }
            }
        }
    }

    protected override void OnResize()
    {
        int iCount = m_iCount;
        // Changing m_iCount makes the UpdateCount call below see a different value, so it rebuilds
        // digits and positions with the new width.
        ++m_iCount;

        int iLength = m_digitRects.Length;

        m_fWidth = m_rect.width / iLength;

        if (m_bIsShowZero)
        {
            Rect tmpRect = new Rect(m_rect.x, m_rect.y, m_fWidth, m_rect.height);
            for (int i = 0; i < iLength; i++)
            {
                m_digitRects[i] = tmpRect;
                tmpRect.x += m_fWidth;
            }
        }

        UpdateCount(iCount);
    }

    public int Count
    {
        get
        {
            // Returns the raw last value, which can be negative even though it is drawn as zeros.
            return m_iCount;
        }
    }

    public override void DestroyUtil()
    {
        // Once the array is null, Draw's null check stops all drawing.
        if (null != m_textures)
        {
            for (int i = 0; i < m_textures.Length; i++)
            {
                m_textures[i] = null;
            }

            m_textures = null;
        }
    }
}
