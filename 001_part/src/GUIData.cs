/*
 * Holds the layout of one GUI element and converts between a tab-separated layout line and screen
 * rectangles. The line constructor reads a name and four percentages and scales them to the
 * current screen into rect and into rRectNotScale. It also fills the optional fields for text
 * index, anchor, style, image and font ratio. ToExportString writes the same fields back in the
 * same order.
 */
using UnityEngine;
using System;

public class GUIData {
	public string szName;
	public eGUIUtilityType eUtilityType;
	public int iTextIndex;
	public Rect rect; // GUI 객체의 스크린 내 위치 / 크기 정보
	public Rect rRectNotScale; // 세로비율에 따른 기준 사각형
	public Rect oriRect; // GUILayer.txt 내의 원래 크기 값
	public string szImage;
	public string szStyle;
	public TextAnchor eTextAnchor;
	public float fFontRatio;

	/// <summary>
	/// Builds an element straight from a screen rectangle; oriRect stays zero, so ToExportString
	/// writes 0 for all four percentages.
	/// </summary>
	public GUIData(string szNameTmp, Rect rectTmp) {
		szName = szNameTmp;
		rect = rectTmp;

		eUtilityType = eGUIUtilityType.LABEL;
		iTextIndex = -1;
		szImage = string.Empty;
		szStyle = string.Empty;
		eTextAnchor = TextAnchor.MiddleCenter;
		fFontRatio = 1;
	}

	public GUIData(string szLine) {
		// Split() with no arguments cuts on any whitespace and keeps empty entries, so two
		// adjacent tabs give an empty field, which the length checks below skip, leaving that
		// field at its default.
		string[] aszValue = szLine.Replace("\r", string.Empty).Split();
		int[] aiValue = new int[4];

		// The optional fields default as in the other constructor.
		eTextAnchor = TextAnchor.MiddleCenter;
		szStyle = string.Empty;
		szImage = string.Empty;
		fFontRatio = 1;

		// 예외 처리
		if(5 <= aszValue.Length) {
			szName = aszValue[0];

			// A position or size value that does not parse counts as 0.
			if(!int.TryParse(aszValue[1], out aiValue[0])) {
				aiValue[0] = 0;
			}

			if(!int.TryParse(aszValue[2], out aiValue[1])) {
				aiValue[1] = 0;
			}

			if(!int.TryParse(aszValue[3], out aiValue[2])) {
				aiValue[2] = 0;
			}

			if(!int.TryParse(aszValue[4], out aiValue[3])) {
				aiValue[3] = 0;
			}

			// The file values are percentages: 35 becomes 0.35 of the screen.
			oriRect = new Rect(aiValue[0] * 0.01f, aiValue[1] * 0.01f, 
				aiValue[2] * 0.01f, aiValue[3] * 0.01f);
			rect = new Rect(
				Screen.width * oriRect.x, Screen.height * oriRect.y, 
				Screen.width * oriRect.width, Screen.height * oriRect.height);

			// rRectNotScale measures everything against screen height, as if on a square of side
			// Screen.height centred horizontally: on 1920x1080 with x 10 and width 20 it gets x
			// 420 + 108 = 528 and width 216.
			rRectNotScale.width = Screen.height * oriRect.width;
			rRectNotScale.height = Screen.height * oriRect.height;

			rRectNotScale.x = 0.5f * (Screen.width - Screen.height) + Screen.height * oriRect.x;
			rRectNotScale.y = Screen.height * oriRect.y;
		} else {
			// A line with fewer than five fields gives a zero-size element and leaves szName null.
			oriRect = rect = new Rect(0, 0, 0, 0);
		}

		// A sixth field that is present but not an integer leaves iTextIndex at 0, not -1.
		if(6 <= aszValue.Length && aszValue[5] != null && 0 < aszValue[5].Length) {
			if(int.TryParse(aszValue[5], out aiValue[0])) {
				iTextIndex = aiValue[0];
			}
		} else {
			iTextIndex = -1;
		}

		if(7 <= aszValue.Length && aszValue[6] != null && 0 < aszValue[6].Length ) {
			eTextAnchor = GUIManager.parseTextAnchor(aszValue[6]);
		}

		if(8 <= aszValue.Length && aszValue[7] != null && 0 < aszValue[7].Length ) {
			szStyle = aszValue[7];
		}

		if(9 <= aszValue.Length && aszValue[8] != null && 0 < aszValue[8].Length ) {
			szImage = aszValue[8];
		}

		if(10 <= aszValue.Length && aszValue[9] != null && 0 < aszValue[9].Length
			&& int.TryParse(aszValue[9], out aiValue[0])) {
			// The font ratio is stored in tenths: 15 gives 1.5.
			fFontRatio = aiValue[0] * 0.1f;
		}
	}

	/// <summary>
	/// Writes the fields tab-separated in the order the line constructor reads them, with a
	/// trailing tab. Percentages are rounded back to integers (0.35 gives 35), the font ratio is
	/// written in tenths, and the anchor is written as its enum number.
	/// </summary>
	public string ToExportString() {
		string szResult = szName + "\t";
        szResult += string.Format("{0}\t{1}\t{2}\t{3}\t",
            (int)Mathf.Round(oriRect.x * 100), (int)Mathf.Round(oriRect.y * 100),
            (int)Mathf.Round(oriRect.width * 100), (int)Mathf.Round(oriRect.height * 100));

		szResult += iTextIndex + "\t";
		szResult += (int)eTextAnchor + "\t";
		szResult += szStyle + "\t";
		szResult += szImage + "\t";
		szResult += (int)Mathf.Round(fFontRatio * 10) + "\t";
		Debug.Log(szResult);

		return szResult;
	}

	public void Log() {
		Debug.Log("szName " + szName);
		Debug.Log("eUtilityType " + eUtilityType);
		Debug.Log("iTextIndex " + iTextIndex);
		Debug.Log("rect " + rect);
		Debug.Log("rRectNotScale " + rRectNotScale);
		Debug.Log("oriRect " + oriRect);
		Debug.Log("szImage " + szImage);
		Debug.Log("szStyle " + szStyle);
		Debug.Log("eTextAnchor " + eTextAnchor);
		Debug.Log("fFontRatio " + fFontRatio);
	}
}
