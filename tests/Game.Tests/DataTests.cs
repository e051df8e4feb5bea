/*
 * Checks that the game's data tables answer lookups, that a GUI layout line is parsed field by
 * field, and that the language loader skips malformed lines. The first test drives a whole Session
 * to the sign-in screen and a few frames past it, so the managers' tables are loaded before the
 * static lookups run. The layout test builds GUIData straight from strings. The language test
 * writes its own file into streaming assets, resets the host and runs one frame of Language.Init.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class FloatNear : System.Collections.Generic.IEqualityComparer<float>
{
    /// <summary>
    /// Two floats count as equal when they are within 0.01 of each other, which is close enough for
    /// layout values parsed from text.
    /// </summary>
    public bool Equals(float a, float b) { return System.Math.Abs(a - b) < 0.01f; }
    /// <summary>
    /// A constant hash keeps values that Equals calls near from hashing apart.
    /// </summary>
    public int GetHashCode(float f) { return 0; }
}

public class DataTests
{
    [Fact]
    public void TablesLoadThroughTheirManagersAtStart()
    {
        using (Session s = new Session())
        {
            s.ToSignIn();
            s.Frames(5);

            Assert.Equal("Rope Climb", MapDataManager.GetGameTypeName(eGameType.ROPE_DISTANCE));
            Assert.Equal("Rope Gold", MapDataManager.GetGameTypeName(eGameType.ROPE_GOLD));
            MapData sea = MapDataManager.GetGameTypeData(eGameType.SEA_SPEED);
            Assert.Equal(200, sea.iDist);
            Assert.Equal(3, sea.ariNoteIndex.Length);
            Assert.NotEqual(string.Empty, Language.GetString(sea.ariNoteIndex[2]));

            foreach (int id in new[] { 1, 2, 3, 4, 6 }) Assert.NotNull(PropManager.GetSkill(id));
            Skill fast = PropManager.GetSkill(2);
            Assert.Equal(eSkillType.FAST, fast.arMaterial[0].eType);
            Assert.Equal(3, fast.arMaterial[0].iDuration);
            // There is no skill 5, so the lookup gives null rather than throwing.
            Assert.Null(PropManager.GetSkill(5));

            Assert.NotNull(EffectManager.GetEffect(eEffectName.HEAD_HIT, Vector3.zero));
            Assert.Null(EffectManager.GetEffect(eEffectName.NONE, Vector3.zero));

            Assert.Equal("OK", Language.GetString(42));
            Assert.Equal("Character not created", GUIManager.GetErrorMsg((short)eErrCode.CreateFail));
            // An unknown id gives the empty string, not null.
            Assert.Equal(string.Empty, Language.GetString(12345));

            GUIData start = GUIManager.GetData(eGUIName.LOGIN)["start"];
            Assert.Equal(new[] { 448f, 480f, 384f, 96f }, new[] { start.rect.x, start.rect.y, start.rect.width, start.rect.height }, new FloatNear());
            Assert.NotNull(GUIManager.GetStyle("selection"));
        }
    }

    [Fact]
    public void LayoutLineWithFewerThanFiveFieldsHasNoNameAndAnEmptyRect()
    {
        // The line has only four fields, so the constructor keeps its defaults.
        GUIData data = new GUIData("title\t20\t8\t60");
        Assert.Null(data.szName);
        Assert.Equal(new Rect(0, 0, 0, 0), data.rect);
        Assert.Equal(-1, data.iTextIndex);

        // This line has ten fields: the seventh, 4, is the TextAnchor value MiddleCenter, and the
        // eighth and ninth are empty.
        GUIData full = new GUIData("title\t20\t8\t60\t14\t101\t4\t\t\t20");
        Assert.Equal("title", full.szName);
        Assert.Equal(101, full.iTextIndex);
        Assert.Equal(TextAnchor.MiddleCenter, full.eTextAnchor);
        Assert.Equal(2f, full.fFontRatio, 3);

        GUIData noOptions = new GUIData("title\t20\t8\t60\t14\t101");
        Assert.Equal(1f, noOptions.fFontRatio);            // its text keeps the base size
        Assert.Equal(TextAnchor.MiddleCenter, noOptions.eTextAnchor);
        Assert.Equal(string.Empty, noOptions.szImage);
    }

    [Fact]
    public void LanguageSkipsLinesWithoutAnIdOrWithoutText()
    {
        string file = Path.Combine(Application.streamingAssetsPath, "Language", "ENGLISH.txt");
        // The first line has no tab-separated id and 8 has no text, so both are skipped, and the
        // second 7 does not replace the first.
        File.WriteAllText(file, "no id here\n7\tSeven\n7\tSeven again\n8\n9\tNine\n");
        try
        {
            Host.Reset();
            Language language = new GameObject("language").AddComponent<Language>();
            language.StartCoroutine(language.Init(eLanguageType.ENGLISH));
            Host.Frame();
            Assert.Equal("Seven", Language.GetString(7));
            Assert.Equal(string.Empty, Language.GetString(8));
            Assert.Equal("Nine", Language.GetString(9));
        }
        finally
        {
            // The file is deleted in finally so it never reaches other tests.
            File.Delete(file);
            Host.Reset();
        }
    }
}
