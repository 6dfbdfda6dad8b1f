using UnityEngine;
using UnityEngine.UI;

public static class UnityUtil
{
    /// <summary>
    /// Changes only the alpha; the colour channels are kept.
    /// </summary>
    public static void SetAlpha(this Graphic graphic, float alpha)
    {
        Color color = graphic.color;
        color.a = alpha;
        graphic.color = color;
    }

    /// <summary>
    /// Takes an html colour such as "#ffffff"; a string that does not parse leaves the colour as it was.
    /// </summary>
    public static void SetColor(this Graphic graphic, string htmlColor)
    {
        Color color;
        if (ColorUtility.TryParseHtmlString(htmlColor, out color))
        {
            graphic.color = color;
        }
    }

    public static void SetColor(this Graphic graphic, Color color, float alpha)
    {
        color.a = alpha;
        graphic.color = color;
    }
}
