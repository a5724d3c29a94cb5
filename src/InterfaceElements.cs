/*
 * Keeps five display flags mirrored into five toggles. UpdateUI copies the flags onto the toggles
 * and sets which are interactable from EditContent's orientation; Save copies the toggles back and
 * deactivates the object. Because OnDisable also runs UpdateUI, closing the object without Save
 * reverts the toggles to the stored flags.
 */
using UnityEngine;
using UnityEngine.UI;

public class InterfaceElements : MonoBehaviour
{
	public bool isBannerEnable;
	public bool isInfoWidgetsEnable;
	public bool isDeveloperWidgetsEnable;

	public bool isAvailableMediumEnable;

	public bool isMuseumGidBannerEnable;

	public Toggle bannerToggle;
	public Toggle infoWidgetsToggle;
	public Toggle developerWidgetsToggle;
    public Toggle availableMediumToggle;
    public Toggle bannerMuseumGidToogle;

	private void OnEnable ()
	{
        UpdateUI();
	}

    private void OnDisable()
    {
        UpdateUI();
    }

    public void UpdateUI()
    {
        bannerToggle.isOn = isBannerEnable;
        infoWidgetsToggle.isOn = isInfoWidgetsEnable;
        developerWidgetsToggle.isOn = isDeveloperWidgetsEnable;
        availableMediumToggle.isOn = isAvailableMediumEnable;
        bannerMuseumGidToogle.isOn = isMuseumGidBannerEnable;

        // Manage activeness of toggles
        if ((EditContent.instance.orientation == Orientation.Horizontal) | (EditContent.instance.orientation == Orientation.Horizontal54))
        {
            bannerToggle.interactable = false;
            bannerMuseumGidToogle.interactable = true;
            developerWidgetsToggle.interactable = false;

            if (EditContent.instance.orientation == Orientation.Horizontal)
            {
                infoWidgetsToggle.interactable = false;
            }
            else
            {
                infoWidgetsToggle.interactable = true;
            }
        }
        else
        {
            bannerToggle.interactable = true;
            bannerMuseumGidToogle.interactable = false;
            developerWidgetsToggle.interactable = true;
            infoWidgetsToggle.interactable = true;
        }
    }

	public void Save ()
	{
		isBannerEnable = bannerToggle.isOn;
		isInfoWidgetsEnable = infoWidgetsToggle.isOn;
		isDeveloperWidgetsEnable = developerWidgetsToggle.isOn;
		isAvailableMediumEnable = availableMediumToggle.isOn;
        isMuseumGidBannerEnable = bannerMuseumGidToogle.isOn;

		gameObject.SetActive (false);
	}
}
