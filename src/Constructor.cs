// Stand-in for the project's missing Constructor: the editor's root object holding the shared windows and colours.
using UnityEngine;

/// <summary>
/// Root of the editor canvas. It holds the shared dialog windows and the colours that buttons read,
/// and is reached through the static instance.
/// </summary>
public class Constructor : MonoBehaviour
{
    public static Constructor instance;

    public EditContent editContent;
    public InterfaceElements interfaceElements;
    // The page-template chooser: its toggles show only the templates the server's modules allow.
    public AttachPage choosePageTemplate;

    public GameObject addButtonWindow;
    public GameObject leftMenuItemWindow;
    public AttachWebPage attachWebPageWindow;
    public GameObject imageEditToolbar;

    public Color buttonTextColor = Color.black;
    public Color componentButtonTextColor = Color.black;
    public Color componentButtonTextColorHighlighted = Color.white;

    void Awake()
    {
        instance = this;
    }
}
