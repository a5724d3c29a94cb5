/*
 * Dialog that links the current UIButton to a page: a new page from a chosen template, an existing
 * page from the paginator, or a web address. OnEnable builds the template toggles and the page
 * dropdown from the button's current link, so SetCurrentButton must run before the window is
 * enabled. The label colour set by SwitchNewPage doubles as the mode flag that SaveAttached reads.
 */
using UnityEngine;
using UnityEngine.UI;

public class AttachPage : MonoBehaviour
{
	public RectTransform windowBackground;

	public Text toggleLabel;

	public Color on;

	public Color off;

	public GameObject createNewPage;

	public Dropdown dropdown;

	public Paginator paginator;

	public GameObject pageLink;

	public InputField url;

	// Templates the server's modules allow (MainMenu.loadModules fills it); the basic grid
	// templates are always offered.
	public System.Collections.Generic.List<PageTemplate> availableTemplates = new System.Collections.Generic.List<PageTemplate>();

	private UIButton button;

	public void SetCurrentButton(UIButton button)
	{
		this.button = button;
	}

	private void OnEnable()
	{
		foreach (PageTemplateToggle toggle in GetComponentsInChildren<PageTemplateToggle>(true))
		{
			PageTemplate t = toggle.template;
			// The free and the two grid templates always show; any other template toggle shows
			// only when it is listed in availableTemplates.
			toggle.gameObject.SetActive(t == PageTemplate.Free || t == PageTemplate.Grid || t == PageTemplate.GridWithLeftMenu || availableTemplates.Contains(t));
		}
		dropdown.ClearOptions();
		System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
		// Option 0 stands for no link, so dropdown index k maps to page item k - 1.
		list.Add("Нет");
		foreach (GameObject pageItem in paginator.pageItems)
		{
			list.Add(pageItem.GetComponentInChildren<InputField>().text);
		}
		dropdown.AddOptions(list);
		if (button.pageLink == null)
		{
			dropdown.value = 0;
		}
		else
		{
			for (int j = 0; j < paginator.pageItems.Count; j++)
			{
				// Page links compare by object reference; with no match the dropdown value is left
				// as it was.
				if (button.pageLink == paginator.pageItems[j])
				{
					dropdown.value = j + 1;
				}
			}
		}
		if (button.url != null)
		{
			url.text = button.url;
		}
	}

	public void SwitchNewPage(bool newPage)
	{
		createNewPage.SetActive(newPage);
		// New-page mode grows the window to a height of 681 to show the templates; otherwise it
		// shrinks to 306. The width is kept.
		windowBackground.sizeDelta = ((!newPage) ? new Vector2(windowBackground.sizeDelta.x, 306f) : new Vector2(windowBackground.sizeDelta.x, 681f));
		toggleLabel.color = ((!newPage) ? off : on);
	}

	public void SaveAttached()
	{
		// Any label colour other than off means new-page mode is on.
		if (!(toggleLabel.color == off))
		{
			System.Collections.Generic.IEnumerator<Toggle> enumerator = GetComponent<ToggleGroup>().ActiveToggles().GetEnumerator();
			if (enumerator.MoveNext())
			{
				// Only the first active template toggle is used. The new page's menu item is the last
				// one: its page index differs once a left-menu page holds more than one item.
				EditContent.instance.CreateNewPage(enumerator.Current.GetComponent<PageTemplateToggle>().template);
				button.pageLink = paginator.pageItems[paginator.pageItems.Count - 1];
				EditContent.instance.pageMask.SetActive(true);
			}
		}
		// The window closes whether or not a page was created.
		base.gameObject.SetActive(false);
	}

	public void SaveExistAttached()
	{
		if (dropdown.value != 0)
		{
			// Undoes the index shift made in OnEnable; option 0 clears the link. This method
			// leaves the window open.
			button.pageLink = paginator.pageItems[dropdown.value - 1];
		}
		else
		{
			button.pageLink = null;
		}
	}

	public void SaveWebAttached(InputField url)
	{
		// An empty field stores an empty string, which OnEnable then shows as it is.
		button.url = url.text;
		url.text = "";
		base.gameObject.SetActive(false);
	}
}
