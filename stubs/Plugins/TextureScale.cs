// Stand-in for the outside helper script TextureScale: resizes a texture in place.
using UnityEngine;

public class TextureScale
{
    // Nearest-neighbour ("point") scaling.
    public static void Point(Texture2D tex, int newWidth, int newHeight)
    {
        var source = tex.GetPixels();
        var width = tex.width;
        var height = tex.height;
        var result = new Color[newWidth * newHeight];
        for (var y = 0; y < newHeight && source.Length > 0; y++)
        {
            for (var x = 0; x < newWidth; x++)
            {
                result[y * newWidth + x] = source[y * height / newHeight * width + x * width / newWidth];
            }
        }
        tex.Resize(newWidth, newHeight);
        tex.SetPixels(result);
        tex.Apply();
    }
}
