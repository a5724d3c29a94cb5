/*
 * Clicking toggles the dropdown, then grows or shrinks this block's height by the dropdown height
 * plus margin and shifts each listed block below by the same amount.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DropdownBlock : MonoBehaviour, IPointerClickHandler
{
	public GameObject dropdown;
	public int marginBottom;
	public RectTransform[] blocksBelow;

	public void OnPointerClick(PointerEventData eventData)
	{
		dropdown.SetActive(!dropdown.activeSelf);
		RectTransform drop_rect = dropdown.transform as RectTransform;
		RectTransform this_rect = transform as RectTransform;
		float drop_height = drop_rect.sizeDelta.y + marginBottom;
		// The sign follows the new state: with height 100 and margin 10, opening adds 110 and
		// closing removes 110.
		var expansion = new Vector2(0, dropdown.activeSelf ? drop_height : -drop_height);
		this_rect.sizeDelta += expansion;

		foreach (var block in blocksBelow)
		{
			block.anchoredPosition -= expansion;
		}
	}
}
