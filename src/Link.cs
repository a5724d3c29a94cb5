// Stand-in for the project's missing Link: one link span of a TextWithEvents.
using UnityEngine;

/// <summary>
/// One &lt;a href&gt; span of a TextWithEvents: linkStartAt holds the index of its first character
/// and the index after its last one in the shown text. color is the tint its HyperButton gives it.
/// </summary>
public class Link
{
    public bool enabled = true;
    public int[] linkStartAt = new int[2];
    public Color color = Color.white;

    public void CrossFadeColor(Color targetColor, bool instant, bool ignoreTimeScale, bool useAlpha)
    {
        color = useAlpha ? targetColor : new Color(targetColor.r, targetColor.g, targetColor.b, color.a);
    }
}
