// Replacement for the third-party TextureScale script (not available here), written from its one
// caller: Bilinear resizes a texture in place with bilinear filtering.
using UnityEngine;

public class TextureScale
{
    public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
    {
        Color32[] source = tex.GetPixels32();
        int width = tex.width, height = tex.height;
        Color32[] result = new Color32[newWidth * newHeight];
        float ratioX = newWidth > 1 ? (width - 1) / (float)(newWidth - 1) : 0;
        float ratioY = newHeight > 1 ? (height - 1) / (float)(newHeight - 1) : 0;
        for (int y = 0; y < newHeight; y++)
        {
            float fy = y * ratioY;
            int y0 = (int)fy, y1 = Mathf.Min(y0 + 1, height - 1);
            for (int x = 0; x < newWidth; x++)
            {
                float fx = x * ratioX;
                int x0 = (int)fx, x1 = Mathf.Min(x0 + 1, width - 1);
                Color top = Lerp(source[y1 * width + x0], source[y1 * width + x1], fx - x0);
                Color bottom = Lerp(source[y0 * width + x0], source[y0 * width + x1], fx - x0);
                result[y * newWidth + x] = Lerp(bottom, top, fy - y0);
            }
        }
        tex.Resize(newWidth, newHeight);
        tex.SetPixels32(result);
        tex.Apply();
    }

    static Color Lerp(Color a, Color b, float t)
    {
        return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
    }
}
