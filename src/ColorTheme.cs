// Stand-in for the project's missing ColorTheme: one colour theme of the main screen.
using UnityEngine;

/// <summary>
/// One colour theme of the main screen. Themes are children of MainPageSettings/"ColorThemes" and
/// are found by GameObject name; the one named "CustomTheme" is built from two user colours.
/// </summary>
public class ColorTheme : MonoBehaviour
{
    public Color bannerBgColor;
    public Color bannerBgBorderColor;
    public Color bannerBgTextColor;
    public Color bannerBgSuggTextColor;

    public Color tickerBgColor;
    public Color tickerBgBorderColor;
    public Color tickerTextColor;

    public Color currencyBgColor;
    public Color infoScreenBgColor;

    public Color availableMediumBgColor;
    public Color availableMediumIconColor;
    public Color availableMediumTextColor;
    public Color availableMediumSuggTextColor;

    public Color mainButtonBgColor;
    public Color mainButtonBgBorderColor;
    public Color mainButtonTextColor;

    public Color workingAreaTextColor;

    public Texture background;

    /// <summary>
    /// Derives the custom theme's colours from its banner background and banner text colours, by
    /// the same rule EditContent.SetCustomTheme applies to saved data: the banner is 0.1 lighter
    /// than the base, the currency panel 0.2 lighter.
    /// </summary>
    public void ChangeCustomTheme()
    {
        Color bg = bannerBgColor - new Color(0.1f, 0.1f, 0.1f, 0f);
        Color text = bannerBgTextColor;

        tickerBgColor = WithRGB(tickerBgColor, bg);
        currencyBgColor = WithRGB(currencyBgColor, bg + new Color(0.2f, 0.2f, 0.2f, 0f));
        availableMediumBgColor = WithRGB(availableMediumBgColor, bg);
        mainButtonBgColor = WithRGB(mainButtonBgColor, bg);
        workingAreaTextColor = WithRGB(workingAreaTextColor, bg);

        bannerBgSuggTextColor = WithRGB(bannerBgSuggTextColor, text);
        tickerTextColor = WithRGB(tickerTextColor, text);
        availableMediumIconColor = WithRGB(availableMediumIconColor, text);
        availableMediumTextColor = WithRGB(availableMediumTextColor, text);
        mainButtonTextColor = WithRGB(mainButtonTextColor, text);
    }

    // Alpha stays as it was, as in SetCustomTheme.
    static Color WithRGB(Color c, Color rgb)
    {
        return new Color(rgb.r, rgb.g, rgb.b, c.a);
    }
}
