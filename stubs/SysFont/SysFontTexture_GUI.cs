// Stand-in for the SysFont plug-in's SysFontTexture_GUI, which renders a text with a system font into a
// texture. Nothing is rendered: the texture keeps the text as its name, so the screen printout shows
// it, and the sizes are measured from the font size (a character 0.6 of it wide, a line as tall as it),
// wrapped at the maximum width.
using System;
using UnityEngine;

public class SysFontTexture_GUI
{
    public Texture2D Texture { get; private set; }
    public int TextWidthPixels { get; private set; }
    public int TextHeightPixels { get; private set; }
    public int WidthPixels { get { return TextWidthPixels; } }
    public int HeightPixels { get { return TextHeightPixels; } }

    public SysFontTexture_GUI(int fontSize, string text, string fontName, Color color, int maxWidthPixels, int maxHeightPixels, bool isMultiLine)
    {
        int fullWidth = (int)Math.Ceiling(text.Length * fontSize * 0.6);
        int lines = 1;
        if (isMultiLine && maxWidthPixels > 0 && fullWidth > maxWidthPixels)
            lines = (int)Math.Ceiling(fullWidth / (double)maxWidthPixels);
        TextWidthPixels = maxWidthPixels > 0 ? Math.Min(fullWidth, maxWidthPixels) : fullWidth;
        TextHeightPixels = lines * fontSize;
        if (maxHeightPixels > 0) TextHeightPixels = Math.Min(TextHeightPixels, Math.Max(fontSize, maxHeightPixels));
        Texture = new Texture2D(Math.Max(1, TextWidthPixels), Math.Max(1, TextHeightPixels)) { name = text };
    }

    public void Destroy()
    {
        Texture = null;
    }
}
