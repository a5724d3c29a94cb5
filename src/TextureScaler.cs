using UnityEngine;

/// <summary>
/// Resamples a texture's pixels into a new texture.
/// The source is left as it is; the result is a new texture of the asked size. Bilinear (and
/// Trilinear) blend the four nearest source pixels, Point takes the nearest one.
/// </summary>
public static class TextureScaler
{
    public static Texture2D ScaleTexture(Texture2D source, int width, int height)
    {
        return scaled(source, width, height, FilterMode.Bilinear);
    }

    public static Texture2D scaled(Texture2D source, int width, int height, FilterMode mode)
    {
        Color[] src = source.GetPixels();
        int sw = source.width;
        int sh = source.height;
        Color[] dst = new Color[width * height];
        for (int y = 0; y < height; y++)
        {
            // Pixel centres are mapped onto the source, so scaling by 1 returns the same pixels.
            float v = Mathf.Clamp((y + 0.5f) * sh / height - 0.5f, 0, sh - 1);
            for (int x = 0; x < width; x++)
            {
                float u = Mathf.Clamp((x + 0.5f) * sw / width - 0.5f, 0, sw - 1);
                if (mode == FilterMode.Point)
                {
                    dst[y * width + x] = src[Mathf.RoundToInt(v) * sw + Mathf.RoundToInt(u)];
                    continue;
                }
                int x0 = (int)u, y0 = (int)v;
                int x1 = Mathf.Min(x0 + 1, sw - 1), y1 = Mathf.Min(y0 + 1, sh - 1);
                Color bottom = Color.Lerp(src[y0 * sw + x0], src[y0 * sw + x1], u - x0);
                Color top = Color.Lerp(src[y1 * sw + x0], src[y1 * sw + x1], u - x0);
                dst[y * width + x] = Color.Lerp(bottom, top, v - y0);
            }
        }
        Texture2D result = new Texture2D(width, height);
        result.filterMode = mode;
        result.SetPixels(dst);
        result.Apply();
        return result;
    }
}
