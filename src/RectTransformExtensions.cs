using UnityEngine;

/// <summary>
/// The game's own size helpers for RectTransform: the size is its sizeDelta, the width its x.
/// </summary>
public static class RectTransformExtensions
{
    public static Vector2 GetSize(this RectTransform source)
    {
        return source.sizeDelta;
    }

    public static void SetSize(this RectTransform source, Vector2 size)
    {
        source.sizeDelta = size;
    }

    public static float GetWidth(this RectTransform source)
    {
        return source.sizeDelta.x;
    }

    public static void SetWidth(this RectTransform source, float width)
    {
        source.sizeDelta = new Vector2(width, source.sizeDelta.y);
    }
}
