/*
 * Edits a list of background and foreground colour pairs, shown as toggles under
 * colorSchemesGroup, each with a Background image and a Text child. UpdateUI rebuilds the toggles
 * from the parallel bgColors and fgColors lists. The two pickers edit the selected toggle, and
 * Save reads the toggles back into the lists and closes the window.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AvailableMediumColorSchemes : MonoBehaviour
{
	public ToggleGroup colorSchemesGroup;

	public uCPf.ColorPicker bgPicker;

	public uCPf.ColorPicker fgPicker;

	public Button DeleteButton;

	public Button AddButton;

	public Transform ToggleNew;

	public List<Color> bgColors = new List<Color>();

	public List<Color> fgColors = new List<Color>();

	private void OnEnable()
	{
		UpdateUI();
	}

	public void OnSchemeSelected(bool isOn)
	{
		if (!isOn)
		{
			return;
		}
		// Only the first active toggle is used; the pickers load its colours so that edits start
		// from them.
		IEnumerator<Toggle> enumerator = colorSchemesGroup.ActiveToggles().GetEnumerator();
		if (enumerator.MoveNext())
		{
			Toggle current = enumerator.Current;
			bgPicker.color = current.transform.Find("Background").GetComponent<Image>().color;
			bgPicker.UpdateUI();
			fgPicker.color = current.transform.Find("Text").GetComponent<Text>().color;
			fgPicker.UpdateUI();
		}
	}

	public void ApplyBGColor()
	{
		IEnumerator<Toggle> enumerator = colorSchemesGroup.ActiveToggles().GetEnumerator();
		if (enumerator.MoveNext())
		{
			Toggle current = enumerator.Current;
			current.transform.Find("Background").GetComponent<Image>().color = bgPicker.color;
		}
	}

	public void ApplyFGColor()
	{
		IEnumerator<Toggle> enumerator = colorSchemesGroup.ActiveToggles().GetEnumerator();
		if (enumerator.MoveNext())
		{
			Toggle current = enumerator.Current;
			current.transform.Find("Text").GetComponent<Text>().color = fgPicker.color;
		}
	}

	public void OnDeleteColorScheme()
	{
		IEnumerator<Toggle> enumerator = colorSchemesGroup.ActiveToggles().GetEnumerator();
		if (enumerator.MoveNext())
		{
			Toggle current = enumerator.Current;
			// DestroyImmediate lets childCount drop at once, so the button states below see the
			// new count; Destroy would defer removal to the end of the frame.
			Object.DestroyImmediate(current.gameObject);
		}
		// One child is left out of the count. Deleting stays allowed while more than one scheme
		// remains, and adding while fewer than six remain; a child count of 3 enables both
		// buttons.
		DeleteButton.interactable = colorSchemesGroup.transform.childCount - 1 > 1;
		AddButton.interactable = colorSchemesGroup.transform.childCount - 1 < 6;
	}

	public void OnAddColorScheme()
	{
		AddColorScheme();
	}

	public Transform AddColorScheme()
	{
		Transform scheme = Object.Instantiate(ToggleNew, colorSchemesGroup.transform);
		scheme.gameObject.SetActive(true);
		DeleteButton.interactable = colorSchemesGroup.transform.childCount - 1 > 1;
		AddButton.interactable = colorSchemesGroup.transform.childCount - 1 < 6;
		return scheme;
	}

	public void UpdateUI()
	{
		// Walks backwards because destroying shifts later indices. Inactive children survive, so
		// only the shown schemes are cleared.
		for (int i = colorSchemesGroup.transform.childCount - 1; i >= 0; i--)
		{
			Transform child = colorSchemesGroup.transform.GetChild(i);
			if (child.gameObject.activeSelf)
			{
				Object.DestroyImmediate(child.gameObject);
			}
		}
		// fgColors must hold at least as many entries as bgColors.
		for (int i = 0; i < bgColors.Count; i++)
		{
			Transform scheme = AddColorScheme();
			scheme.Find("Background").GetComponent<Image>().color = bgColors[i];
			scheme.Find("Text").GetComponent<Text>().color = fgColors[i];
		}
	}

	public void Save()
	{
		bgColors.Clear();
		fgColors.Clear();
		// Without the includeInactive flag only active toggles are read, so hidden children stay
		// out of the saved lists.
		foreach (Toggle toggle in colorSchemesGroup.GetComponentsInChildren<Toggle>())
		{
			bgColors.Add(toggle.transform.Find("Background").GetComponent<Image>().color);
			fgColors.Add(toggle.transform.Find("Text").GetComponent<Text>().color);
		}
		base.gameObject.SetActive(false);
	}
}
