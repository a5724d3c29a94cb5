/*
 * Follows the same load, zoom and crop flow as ImagePicker, but the crop size can be set at run
 * time and the loaded image is scaled to fit the viewport. setSize stores the new crop size and
 * resizes four mask rectangles to cover the viewport outside the crop. LoadImage falls back to the
 * image's own size when no crop size is set, scales down images larger than the viewport and
 * scales up images smaller than the crop, then pads through addMargins. ResizeImage previews a
 * zoom, ResizeTexture bakes it and SaveArea cuts the crop, so LoadImage must run first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ImagePickerDynamic : MonoBehaviour
{
    public int width;
    public int height;
    public bool circle;
    /// <summary>
    /// Lower zoom bound, exclusive like maxFactor; nothing in this class changes it.
    /// </summary>
    private float minFactor = 0.1F;
    private float maxFactor = 10;
    private float factor = 0;
    private int xTextureOffset;
    private int yTextureOffset;
    public RawImage selectableImage;
    Texture2D originalTexture;
    Texture2D scaledTexture;
    public RectTransform LeftMask;
    public RectTransform RightMask;
    public RectTransform TopMask;
    public RectTransform BottomMask;

    /// <summary>
    /// The side masks each take half of the spare width, the top and bottom masks half of the spare
    /// height. For an 800x600 viewport and a 400x300 crop, left and right are 200 wide and top and
    /// bottom 150 high.
    /// </summary>
    public void setSize(Vector2 size)
    {
        width = (int)size.x;
        height = (int)size.y;

        float horizontalMaskSize = ((RectTransform)transform).sizeDelta.x - width;
        horizontalMaskSize = horizontalMaskSize / 2;

        float verticalMaskSize = ((RectTransform)transform).sizeDelta.y - height;
        verticalMaskSize = verticalMaskSize / 2;

        LeftMask.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, horizontalMaskSize);
        RightMask.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, horizontalMaskSize);

        TopMask.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, verticalMaskSize);
        BottomMask.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, verticalMaskSize);

        // Top and bottom masks are then narrowed to the crop width and inset by the side mask
        // width, so they span only the gap between the side masks: 400 wide at 200 from the left
        // edge in the example.
        TopMask.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, horizontalMaskSize, width);
        BottomMask.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, horizontalMaskSize, width);
    }

    void addMargins()
    {
        // No padding when the crop matches originalTexture on either axis, which is what LoadImage
        // produces when it defaults the crop size to the image size.
        if (width == originalTexture.width || height == originalTexture.height)
        {
            xTextureOffset = 0;
            yTextureOffset = 0;
        }
        else
        {
            // Otherwise the margins are half the spare viewport space on each axis.
            xTextureOffset = (int)(((RectTransform)transform).sizeDelta.x - width) / 2;
            yTextureOffset = (int)(((RectTransform)transform).sizeDelta.y - height) / 2;
        }
        Texture2D resultTexture = new Texture2D(xTextureOffset * 2 + scaledTexture.width, yTextureOffset * 2 + scaledTexture.height);
        for (int i = 0; i < resultTexture.height; i++)
        {
            for (int j = 0; j < resultTexture.width; j++)
                resultTexture.SetPixel(j, i, Color.white);
        }
        resultTexture.SetPixels(xTextureOffset, yTextureOffset, scaledTexture.width, scaledTexture.height, scaledTexture.GetPixels());
        resultTexture.Apply();
        Destroy(scaledTexture);
        scaledTexture = resultTexture;
    }

    public void LoadImage(byte[] bytes)
    {
        Destroy(originalTexture);
        Destroy(scaledTexture);
        originalTexture = new Texture2D(1, 1);
        originalTexture.LoadImage(bytes);
        for (int i = 0; i < originalTexture.height; i++)
        {
            for (int j = 0; j < originalTexture.width; j++)
                if (originalTexture.GetPixel(j, i) == Color.clear)
                    originalTexture.SetPixel(j, i, Color.white);
        }
        originalTexture.LoadImage(originalTexture.EncodeToJPG());
        int baseWidth = (int)((RectTransform)transform).sizeDelta.x;
        int baseHeight = (int)((RectTransform)transform).sizeDelta.y;
        // A zero crop size on either axis makes the crop the whole image, measured after the JPG
        // round trip.
        if (width == 0 || height == 0)
        {
            Debug.Log(originalTexture.width);
            Debug.Log(originalTexture.height);
            width = originalTexture.width;
            height = originalTexture.height;
        }
        if (originalTexture.width > baseWidth || originalTexture.height > baseHeight)
        {
            // Scaling fits the axis that overflows more for its viewport side, so the whole image
            // fits inside the viewport.
            int widthOverflow = originalTexture.width - baseWidth;
            int heightOverflow = originalTexture.height - baseHeight;
            // Cross-multiplying compares widthOverflow/baseWidth with heightOverflow/baseHeight
            // without floats. For a viewport of 800x600 and an image of 1600x900, the overflows
            // are 800 and 300; 480000 > 240000, so the width is fitted with factor 0.5, giving
            // 800x450.
            bool fitWidth = widthOverflow > 0 && (heightOverflow <= 0 || (heightOverflow > 0 && widthOverflow * baseHeight > heightOverflow * baseWidth));

            if (fitWidth)
            {
                factor = baseWidth / (float)originalTexture.width;
            }
            else
            {
                factor = baseHeight / (float)originalTexture.height;
            }
            // The fitted axis takes the viewport size exactly, so truncation only affects the
            // other axis.
            int scaledWidth = fitWidth ? baseWidth : (int)(originalTexture.width * factor);
            int scaledHeight = fitWidth ? (int)(originalTexture.height * factor) : baseHeight;

            scaledTexture = TextureScaler.ScaleTexture(originalTexture, scaledWidth, scaledHeight);
        }
        else if (originalTexture.width < width
                || originalTexture.height < height)
        {
            // Image smaller than the crop on some axis and not larger than the viewport: upscale
            // by fitting the axis with the larger shortfall.
            int widthShortfall = width - originalTexture.width;
            int heightShortfall = height - originalTexture.height;

            // Shortfalls are compared in absolute pixels, not relative to the crop size. For a
            // crop of 400x400 and an image of 300x350, the shortfalls of 100 and 50 fit the width
            // with factor 4/3, giving 400x466.
            bool fitWidth = widthShortfall > 0 && (heightShortfall <= 0 || (heightShortfall > 0 && widthShortfall > heightShortfall));

            if (fitWidth)
            {
                factor = (float)width / (float)originalTexture.width;
            }
            else
            {
                factor = (float)height / (float)originalTexture.height;
            }
            int scaledWidth = fitWidth ? width : (int)(originalTexture.width * factor);
            int scaledHeight = fitWidth ? (int)(originalTexture.height * factor) : height;

            scaledTexture = TextureScaler.ScaleTexture(originalTexture, scaledWidth, scaledHeight);
        }
        else
        {
            // Image between the crop and viewport sizes: copied unscaled.
            factor = 1;
            scaledTexture = new Texture2D(originalTexture.width, originalTexture.height);
            scaledTexture.SetPixels(originalTexture.GetPixels());
        }

        // One Apply covers whichever branch built scaledTexture.
        scaledTexture.Apply();
        addMargins();
        selectableImage.texture = scaledTexture;
        selectableImage.SetNativeSize();
        this.GetComponent<ScrollRect>().normalizedPosition = Page.vectorCenter;
    }

    /// <summary>
    /// Same delta-and-bounds rule as ImagePicker.ResizeImage, with a lower bound of 0.1.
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
    /// Bakes factor into the pixels; addMargins then compares the crop with originalTexture's size,
    /// not with the scaled size.
    /// </summary>
    public void ResizeTexture()
    {
        if (factor > minFactor && factor < maxFactor)
        {
            Destroy(scaledTexture);

            int scaledHeight = (int)(originalTexture.height * factor);
            int scaledWidth = (int)(originalTexture.width * factor);

            scaledTexture = TextureScaler.ScaleTexture(originalTexture, scaledWidth, scaledHeight);
            scaledTexture.Apply();
            addMargins();
            selectableImage.texture = scaledTexture;
            selectableImage.SetNativeSize();
            selectableImage.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Same crop-position arithmetic as ImagePicker.SaveArea; when the window leaves the texture, a
    /// copy of the whole scaledTexture is returned instead.
    /// </summary>
    public Texture2D SaveArea()
    {
        Texture2D resultTexture = new Texture2D(width, height);
        Vector2 ImagePosition = selectableImage.transform.GetComponent<RectTransform>().anchoredPosition;
        Vector2 size = ((RectTransform)transform).sizeDelta;
        float xDistance = size.x / 2 - ImagePosition.x;
        float yDistance = size.y / 2 + ImagePosition.y;
        float textureXPosition = scaledTexture.width / 2f - width / 2f;
        float textureYPosition = scaledTexture.height / 2f - height / 2f;

        int x = (int)Math.Round(textureXPosition + xDistance);
        int y = (int)Math.Round(textureYPosition - yDistance);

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
        // Circular mask of radius width/2, as in ImagePicker.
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
