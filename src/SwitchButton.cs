/*
 * Swaps an Image's sprite and a graphic's colour between a default look and a hover look on
 * pointer enter and exit. Pressing sets switched, which keeps the hover look, and fires OnPress.
 * While switched, moving the pointer away keeps the hover look until diableSwitch clears it;
 * Switch turns it on from code. With disableBackground, the sprite object is shown only while
 * hovered or switched.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SwitchButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    public Color defaultColor;
    public Color overColor;

    public Sprite defaultSprite;
    public Sprite overSprite;

    public Image spriteSwitchObj;
    public MaskableGraphic ColorSwitchObj;

    public bool disableBackground;

    public UnityEngine.Events.UnityEvent OnPress;

    public bool switched;

    public Page page;
    public Page parentPage;

    /// <summary>
    /// When disableBackground is set, spriteSwitchObj must be assigned, because its GameObject is
    /// toggled before the null check.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (disableBackground)
        {
            spriteSwitchObj.gameObject.SetActive(true);
        }
        if (spriteSwitchObj != null)
        {
            spriteSwitchObj.sprite = overSprite;
        }
        if (ColorSwitchObj != null)
        {
            ColorSwitchObj.color = overColor;
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (!switched)
        {
            if (spriteSwitchObj != null)
            {
                spriteSwitchObj.sprite = defaultSprite;
            }
            if (ColorSwitchObj != null)
            {
                ColorSwitchObj.color = defaultColor;

            }

            if (disableBackground)
            {
                spriteSwitchObj.gameObject.SetActive(false);
            }
        }
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        switched = true;
        if (switched)
        {

            OnPress.Invoke();
        }
    }

    /// <summary>
    /// Passes null as event data, which OnPointerExit does not read; with switched cleared, that
    /// call restores the default look.
    /// </summary>
    public void diableSwitch()
    {
        switched = false;
        OnPointerExit(null);
    }
    /// <summary>
    /// Applies the hover look without a pointer event.
    /// </summary>
    public void Switch()
    {
        switched = true;
        OnPointerEnter(null);
    }
}
