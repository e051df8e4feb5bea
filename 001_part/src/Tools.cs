/*
 * Static helpers that scale Rects and interpolate between them.
 */
using UnityEngine;

public class Tools : MonoBehaviour
{
	public Tools ()
	{
	}

    /// <summary>
    /// 乘寬高比例
    /// </summary>
    public static Rect RectMultiplyRatio(Rect a, float fWidth, float fHeight)
    {
        Rect rTmp = new Rect(a.x * fWidth, a.y * fHeight, a.width * fWidth, a.height * fHeight);
        return rTmp;
    }

    /// <summary>
    /// 乘比例
    /// </summary>
    public static Rect RectMultiplyRatio(Rect a, float fRatio)
    {
        Rect rTmp = new Rect(a.x * fRatio, a.y * fRatio, a.width * fRatio, a.height * fRatio);
        return rTmp;
    }

    /// <summary>
    /// 插入兩個rect
    /// </summary>
    public static Rect LerpRect(Rect rFrom, Rect rTo, float fRatio)
    {
        // Mathf.Lerp clamps fRatio to 0..1, so values outside that range give rFrom or rTo.
        return new Rect
        {
            x = Mathf.Lerp(rFrom.x, rTo.x, fRatio),
            y = Mathf.Lerp(rFrom.y, rTo.y, fRatio),
            width = Mathf.Lerp(rFrom.width, rTo.width, fRatio),
            height = Mathf.Lerp(rFrom.height, rTo.height, fRatio)
        };
    }

    /// <summary>
    /// 插入兩個rect, 並以底部中間為定位
    /// </summary>
    public static Rect LerpRectFromBottomCenter(Rect rFrom, Rect rTo, float fRatio)
    {
        Rect rTmp;
        rTmp = new Rect();

        rTmp.width = Mathf.Lerp(rFrom.width, rTo.width, fRatio);
        rTmp.height = Mathf.Lerp(rFrom.height, rTo.height, fRatio);
        rTmp.x = Mathf.Lerp(rFrom.x, rTo.x, fRatio);

        // y is set so the bottom edge stays on the bottom of rTo. Going from height 20 to 40 at
        // 0.5 gives height 30, so with rTo.y 100 the top is 110 and the bottom 140. x is
        // interpolated like the other fields.
        rTmp.y = rTo.y + rTo.height-rTmp.height;
        return rTmp;
    }
}
