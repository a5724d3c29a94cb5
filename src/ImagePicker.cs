/*
 * Loads an image into a scrollable crop viewport and cuts a fixed width×height area out of it.
 * LoadImage decodes the bytes into originalTexture and chooses a scale factor by comparing the
 * image with the viewport rect and the crop size. It then builds scaledTexture and pads it with
 * white through addMargins before showing it in selectableImage. ResizeImage previews a zoom by
 * scaling the displayed original through localScale, and ResizeTexture bakes the same factor into
 * a new scaledTexture. SaveArea maps the image's scroll position to pixel coordinates in
 * scaledTexture and copies the crop, optionally masked to a circle; LoadImage has to run first,
 * since the other methods read both textures and the factor it sets.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ImagePicker : MonoBehaviour
{
    public int width;
    public int height;
    public bool circle;
    /// <summary>
    /// Zoom bounds, both exclusive: ResizeImage and ResizeTexture act only while factor lies
    /// strictly between them. LoadImage overwrites minFactor in every branch except the one for
    /// images smaller than the crop area.
    /// </summary>
    private float minFactor = 0.5F;
    private float maxFactor = 10;
    /// <summary>
    /// Current scale of originalTexture relative to its pixel size; set by LoadImage and moved by
    /// ResizeImage.
    /// </summary>
    private float factor = 0;
    private int xTextureOffset;
    private int yTextureOffset;
    public RawImage selectableImage;
    Texture2D originalTexture;
    Texture2D scaledTexture;

    /// <summary>
    /// Pads scaledTexture with white on every side by half the difference between the viewport and
    /// the crop size. With an 800x600 viewport and a 400x400 crop the offsets are 200 and 100,
    /// turning a 300x200 texture into 700x400.
    /// </summary>
    void addMargins()
    {
        Vector2 size = this.GetComponent<RectTransform>().sizeDelta;
        // The int cast applies to the difference before the division by 2, which is then integer
        // division.
        xTextureOffset = (int)(size.x - width) / 2;
        yTextureOffset = (int)(size.y - height) / 2;

        Texture2D resultTexture = new Texture2D(xTextureOffset * 2 + scaledTexture.width, yTextureOffset * 2 + scaledTexture.height);
        for (int i = 0; i < resultTexture.height; i++)
        {
            for (int j = 0; j < resultTexture.width; j++)
                resultTexture.SetPixel(j, i, Color.white);
        }
        // Texture origin is bottom-left, and equal offsets on both sides leave the image centred
        // on the padded canvas.
        resultTexture.SetPixels(xTextureOffset, yTextureOffset, scaledTexture.width, scaledTexture.height, scaledTexture.GetPixels());
        resultTexture.Apply();
        // The old texture is destroyed explicitly, since Unity textures hold native memory that
        // garbage collection alone does not reclaim.
        Destroy(scaledTexture);
        scaledTexture = resultTexture;
    }

    /// <summary>
    /// Rebuilds both textures from encoded image bytes and resets the view; the factor and
    /// minFactor it leaves are what the resize methods start from.
    /// </summary>
    public void LoadImage(byte[] bytes)
    {
        Destroy(originalTexture);
        Destroy(scaledTexture);
        // A 1x1 placeholder; Texture2D.LoadImage replaces its size with the decoded image's.
        originalTexture = new Texture2D(1, 1);
        originalTexture.LoadImage(bytes);
        // Only pixels exactly equal to Color.clear, all four channels zero, become white; partly
        // transparent pixels keep their colour.
        for (int i = 0; i < originalTexture.height; i++)
        {
            for (int j = 0; j < originalTexture.width; j++)
                if (originalTexture.GetPixel(j, i) == Color.clear)
                    originalTexture.SetPixel(j, i, Color.white);
        }
        // Round trip through JPG, which has no alpha channel, so the reloaded texture carries no
        // transparency.
        originalTexture.LoadImage(originalTexture.EncodeToJPG());
        // baseWidth and baseHeight are this viewport's rect size truncated to int.
        Rect rect = this.gameObject.transform.GetComponent<RectTransform>().rect;
        int baseWidth = (int)rect.width;
        int baseHeight = (int)rect.height;

        // Image wider than the viewport: start by fitting its width, factor = viewport width /
        // image width. With an 800x600 viewport and a 1600x800 image, factor is 0.5, giving
        // 800x400.
        if (originalTexture.width > baseWidth)
        {
            factor = rect.width / originalTexture.width;
            int scaledWidth = baseWidth;
            int scaledHeight = (int)(originalTexture.height * factor);

            // The width fit leaves the image shorter than the viewport, with one pixel of slack
            // for truncation, so another rule picks the scale, and minFactor becomes the factor at
            // which the image height equals the crop height.
            if (scaledHeight < rect.height - 1)
            {
                minFactor = (float)height / originalTexture.height;

                // TestCase 1: the image is also taller than the viewport, so it is fitted to the
                // viewport height instead and ends wider than the viewport; the 1600x800 example
                // becomes 1200x600 with factor 0.75.
                if (originalTexture.height > baseHeight)
                {
                    Debug.Log("TestCase 1");
                    factor = rect.height / originalTexture.height;
                    scaledHeight = baseHeight;
                    scaledWidth = (int)(originalTexture.width * factor);

                    scaledTexture = TextureScaler.scaled(originalTexture, scaledWidth, scaledHeight, FilterMode.Bilinear);
                    scaledTexture.Apply();
                }
                else if (originalTexture.height > height)
                {
                    // TestCase 2: the height fits the viewport but exceeds the crop height, so the
                    // width fit is kept.
                    Debug.Log("TestCase 2");
                    scaledTexture = TextureScaler.scaled(originalTexture, scaledWidth, scaledHeight, FilterMode.Bilinear);
                    scaledTexture.Apply();
                }
                else
                {
                    // TestCase 3: the image is no taller than the crop area, so it is scaled by
                    // minFactor to make its height equal the crop height; a 1000x200 image with a
                    // 300-high crop becomes 1500x300.
                    Debug.Log("TestCase 3");
                    factor = minFactor;
                    scaledHeight = (int)(originalTexture.height * factor);
                    scaledWidth = (int)(originalTexture.width * factor);
                    scaledTexture = TextureScaler.scaled(originalTexture, scaledWidth, scaledHeight, FilterMode.Bilinear);
                    scaledTexture.Apply();
                }
            }
            else
            {
                // TestCase 4: the width fit already fills the viewport height, so it is used as
                // is.
                Debug.Log("TestCase 4");

                scaledTexture = TextureScaler.scaled(originalTexture, scaledWidth, scaledHeight, FilterMode.Bilinear);
                scaledTexture.Apply();

                // minFactor scales the image's shorter side to the crop size: the height for
                // landscape images, the width otherwise, including square ones.
                minFactor = originalTexture.width > originalTexture.height ? (float)height / originalTexture.height : (float)width / originalTexture.width;
            }
        }
        else if (originalTexture.width < width
                || originalTexture.height < height)
        {
            // Smaller than the crop area: upscale until both sides reach the crop size, then center
            // the result on a white canvas at least the viewport size.
            factor = Math.Max(width / (float)originalTexture.width, height / (float)originalTexture.height);
            // With a 400x400 crop and a 200x100 image, factor is max(2, 4) = 4, giving 800x400,
            // which the canvas then widens to at least the viewport size. This branch leaves
            // minFactor at its previous value.
            int scaledWidth = (int)(originalTexture.width * factor);
            int scaledHeight = (int)(originalTexture.height * factor);

            Texture2D temp = TextureScaler.scaled(originalTexture, scaledWidth, scaledHeight, FilterMode.Bilinear);
            scaledTexture = new Texture2D(
                scaledWidth > baseWidth ? scaledWidth : baseWidth,
                scaledHeight > baseHeight ? scaledHeight : baseHeight
            );
            // Centring offsets inside the canvas; zero on any axis where the scaled image is at
            // least the viewport size.
            int xOffset = (scaledTexture.width - scaledWidth) / 2;
            int yOffset = (scaledTexture.height - scaledHeight) / 2;
            for (int i = 0; i < scaledTexture.height; i++)
            {
                for (int j = 0; j < scaledTexture.width; j++)
                    scaledTexture.SetPixel(j, i, Color.white);
            }
            scaledTexture.SetPixels(xOffset, yOffset, scaledWidth, scaledHeight, temp.GetPixels());
            scaledTexture.Apply();
            // temp only served as the source of the pixels copied above.
            Destroy(temp);
        }
        else
        {
            // Fits the viewport: copies the image unscaled at the bottom of a white canvas the
            // viewport width.
            factor = 1;
            // Smallest zoom at which the image still covers the crop area on both axes.
            minFactor = Math.Max((float)width / originalTexture.width, (float)height / originalTexture.height);
            int scaledWidth = originalTexture.width;
            int scaledHeight = originalTexture.height;
            scaledTexture = new Texture2D(baseWidth, scaledHeight > baseHeight ? scaledHeight : baseHeight);
            int xOffset = (baseWidth - scaledWidth) / 2;
            for (int i = 0; i < scaledTexture.height; i++)
            {
                for (int j = 0; j < baseWidth; j++)
                    scaledTexture.SetPixel(j, i, Color.white);
            }
            // Placed at row 0, the bottom edge in Unity texture coordinates, and centred
            // horizontally.
            scaledTexture.SetPixels(xOffset, 0, scaledWidth, scaledHeight, originalTexture.GetPixels());
            for (int i = 0; i < scaledTexture.height; i++)
            {
                for (int j = xOffset + scaledWidth; j < baseWidth; j++)
                    scaledTexture.SetPixel(j, i, Color.white);
            }
            scaledTexture.Apply();
        }
        // Every branch ends here, padding scaledTexture before it is shown at native size.
        addMargins();
        selectableImage.texture = scaledTexture;
        selectableImage.SetNativeSize();
        // The scroll position is reset to Page.vectorCenter after every load.
        this.GetComponent<ScrollRect>().normalizedPosition = Page.vectorCenter;
    }

    /// <summary>
    /// The argument is a delta added to the current factor; a result outside (minFactor, maxFactor)
    /// is ignored and nothing changes. From factor 1, a delta of 0.25 gives 1.25 and applies. The
    /// preview shows originalTexture at native size under localScale, leaving scaledTexture, which
    /// SaveArea reads, untouched until ResizeTexture.
    /// </summary>
    public void ResizeImage(float factor)
    {
        factor += this.factor;
        if (factor > minFactor && factor < maxFactor)
        {
            selectableImage.texture = originalTexture;
            selectableImage.SetNativeSize();
            selectableImage.transform.localScale = new Vector3(factor, factor, 1);
            this.GetComponent<ScrollRect>().normalizedPosition = Page.vectorCenter;
            this.factor = factor;
        }
    }

    /// <summary>
    /// Bakes the current factor into a freshly scaled and padded scaledTexture and resets
    /// localScale to one, since the scale now lives in the pixels. It uses the same exclusive
    /// bounds as ResizeImage, so a factor exactly equal to minFactor leaves everything as is.
    /// </summary>
    public void ResizeTexture()
    {
        if (factor > minFactor && factor < maxFactor)
        {
            Destroy(scaledTexture);

            int scaledHeight = (int)(originalTexture.height * factor);
            int scaledWidth = (int)(originalTexture.width * factor);

            scaledTexture = TextureScaler.scaled(originalTexture, scaledWidth, scaledHeight, FilterMode.Bilinear);
            scaledTexture.Apply();
            addMargins();
            selectableImage.texture = scaledTexture;
            selectableImage.SetNativeSize();
            selectableImage.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Copies the crop area out of scaledTexture at the position the image has been scrolled to;
    /// every call returns a new texture.
    /// </summary>
    public Texture2D SaveArea()
    {
        Texture2D resultTexture = new Texture2D(width, height);
        Vector2 ImagePosition = selectableImage.transform.GetComponent<RectTransform>().anchoredPosition;
        Vector2 size = this.GetComponent<RectTransform>().sizeDelta;
        // With an 800x600 viewport, a 400x400 crop, a 1200x700 scaledTexture and anchored position
        // (400, -300), both distances are 0 and the window starts at (400, 150), centred in the
        // texture.
        float xDistance = size.x / 2 - ImagePosition.x;
        float yDistance = size.y / 2 + ImagePosition.y;
        float textureXPosition = scaledTexture.width / 2f - width / 2f;
        float textureYPosition = scaledTexture.height / 2f - height / 2f;

        int x = (int)Math.Round(textureXPosition + xDistance);
        int y = (int)Math.Round(textureYPosition - yDistance);

        // If the area falls outside the texture, a copy of the whole scaled texture is returned
        // instead of a crop.
        if (x >= 0 && y >= 0 && y + height <= scaledTexture.height && x + width <= scaledTexture.width)
        {
            resultTexture.SetPixels(scaledTexture.GetPixels(x, y, width, height));
        }
        else
        {
            Debug.Log("Texture rectangle is out of bounds");
            Destroy(resultTexture);
            resultTexture = Instantiate(scaledTexture);
        }
        // Pixels farther than width/2 from the centre become transparent; the radius uses only the
        // width, and mid is computed with integer division.
        if (circle)
        {
            Vector2 mid = new Vector2(width / 2, height / 2);
            for (y = 0; y < height; y++)
            {
                for (x = 0; x < width; x++)
                {
                    if (Vector2.Distance(new Vector2(x, y), mid) > mid.x)
                        resultTexture.SetPixel(x, y, Color.clear);
                }
            }
        }
        resultTexture.Apply();
        return resultTexture;
    }
}
