/*
 * Helpers that check WWW results and edit path text.
 */
using UnityEngine;

public class Util
{

    public static bool WWWError(WWW www)
    {
        if (null == www)
        {
            return true;
        }

        if (null != www.error)
        {
            return true;
        }


        string szText = System.Text.Encoding.Default.GetString(www.bytes);

        if (szText.Contains("404 Not Found"))
        {
            return true;
        }

        return false;
    }



    public static string ExtractFolderName(string szPath)
    {
        char[] charSeparators = new char[] { '/', '\\' };
        string[] strArray = szPath.Split(charSeparators);

        // A trailing separator leaves an empty last part, so "a/b/" and "a\b" both give "b"; an
        // empty path gives an empty string.
        if (string.Empty !=  strArray[strArray.Length-1])
        {
            return strArray[strArray.Length - 1];
        }
        else if (strArray.Length - 2 >= 0)
        {
            return strArray[strArray.Length - 2];
        }
        else
        {
            return string.Empty;
        }
    }


    public static string ChangeFileExtName(string szPath, string szExtName)
    {
        char[] charSeparators = new char[] { '.'};
        string[] strArray = szPath.Split(charSeparators);

        int iSteps = strArray.Length;

        if(iSteps < 2)
        {
            return szPath;
        }

        // Everything up to the last dot is kept, so "a.b.txt" with "png" gives "a.b.png"; a path
        // without a dot is returned unchanged.
        string szNewPath = strArray[0];

        for (int i = 1; i < iSteps -1; i++ )
        {
            szNewPath = szNewPath + "." + strArray[i];
        }

        szNewPath = szNewPath + "." +szExtName;

        return szNewPath;
    }
}
