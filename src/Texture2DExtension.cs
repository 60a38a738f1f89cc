using UnityEngine;

public static class Texture2DExtension
{
    /// <summary>
    /// A failed image download gives the engine's 8x8 placeholder texture.
    /// </summary>
    public static bool isBogus(this Texture2D tex)
    {
        return tex == null || (tex.width == 8 && tex.height == 8);
    }
}
