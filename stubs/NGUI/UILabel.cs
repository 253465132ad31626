// Replacement of NGUI (UI library): UILabel, a widget showing text, and NGUIText (alignment, colour tags).
// There is no font: the printed size is estimated from the text's length and the font size (a character
// is half the font size wide, a line is the font size high), wrapping at the label's width. No drawing.
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public static class NGUIText
{
    public enum Alignment { Automatic, Left, Center, Right, Justified }

    static readonly Regex symbols = new Regex(@"\[(?:[0-9a-fA-F]{6}|[0-9a-fA-F]{8}|-|/?[bius]|/?sub|/?sup|/?c|url=[^\]]*|/url)\]");
    /// <summary>The text without its colour and style tags ("[ff0000]5[-]" gives "5").</summary>
    public static string StripSymbols(string text) => string.IsNullOrEmpty(text) ? "" : symbols.Replace(text, "");
}

public class UILabel : UIWidget
{
    public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

    const float CharWidth = 0.5f;

    [SerializeField] string mText = "";
    [SerializeField] int mFontSize = 16;
    [SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
    [SerializeField] NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;
    [SerializeField] Color mEffectColor = Color.black;

    public string text
    {
        get => mText;
        set { mText = value ?? ""; FitSize(); }
    }
    public int fontSize
    {
        get => mFontSize;
        set { mFontSize = Math.Max(1, value); FitSize(); }
    }
    public Overflow overflowMethod
    {
        get => mOverflow;
        set { mOverflow = value; FitSize(); }
    }
    public NGUIText.Alignment alignment { get => mAlignment; set => mAlignment = value; }
    public Color effectColor { get => mEffectColor; set => mEffectColor = value; }

    /// <summary>The size the text takes on screen, in pixels.</summary>
    public Vector2 printedSize
    {
        get
        {
            if (NGUIText.StripSymbols(mText).Length == 0) return Vector2.zero;
            Vector2 natural = NaturalSize();
            if (mOverflow == Overflow.ResizeFreely) return natural;
            var printed = new Vector2(Mathf.Min(natural.x, width), WrappedLines() * mFontSize);
            if (printed.y > height)
            {
                if (mOverflow == Overflow.ClampContent) printed.y = Mathf.Floor(height / (float)mFontSize) * mFontSize;
                else if (mOverflow == Overflow.ShrinkContent) printed *= height / printed.y;
            }
            return printed;
        }
    }

    /// <summary>Whether the text, wrapped at the label's width at its font size, fits in the label's height
    /// (a label that resizes itself always fits).</summary>
    public bool CanFit
    {
        get
        {
            if (mOverflow == Overflow.ResizeFreely || mOverflow == Overflow.ResizeHeight) return true;
            return WrappedLines() * mFontSize <= height + 0.5f;
        }
    }

    /// <summary>Makes the label as big as its text on one line per line break.</summary>
    public void AssumeNaturalSize()
    {
        Vector2 n = NaturalSize();
        SetSizeRaw(Mathf.RoundToInt(n.x), Mathf.RoundToInt(n.y));
    }

    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        FitSize();
    }

    protected override void OnResize() => FitSize();

    /// <summary>Labels that resize follow their text: ResizeFreely takes the natural size, ResizeHeight the wrapped height.</summary>
    void FitSize()
    {
        if (mOverflow == Overflow.ResizeFreely) AssumeNaturalSize();
        else if (mOverflow == Overflow.ResizeHeight) SetSizeRaw(width, WrappedLines() * mFontSize);
    }

    string[] Lines() => NGUIText.StripSymbols(mText).Split('\n');
    Vector2 NaturalSize()
    {
        string[] lines = Lines();
        int longest = 0;
        foreach (string l in lines) longest = Math.Max(longest, l.Length);
        return new Vector2(longest * mFontSize * CharWidth, lines.Length * mFontSize);
    }
    int WrappedLines()
    {
        if (NGUIText.StripSymbols(mText).Length == 0) return 0;
        int perLine = Math.Max(1, (int)(width / (mFontSize * CharWidth)));
        int count = 0;
        foreach (string l in Lines()) count += Math.Max(1, (l.Length + perLine - 1) / perLine);
        return count;
    }
}
