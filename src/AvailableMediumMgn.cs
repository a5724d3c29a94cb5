/*
 * Holds the scrollbar width and the content height percent, shows them in two fields, and writes
 * or reads them as JSON.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class AvailableMediumMgn : MonoBehaviour
{
	private int scrollbarWidth;

	private int contentHeightPercent;

	public InputField scrollbarWidthInputField;

	public InputField contentHeightPercentInputField;

	private void OnEnable()
	{
		UpdateUI();
	}

	public void UpdateUI()
	{
		scrollbarWidthInputField.text = scrollbarWidth.ToString();
		contentHeightPercentInputField.text = contentHeightPercent.ToString();
	}

	/// <summary>
	/// Only sets the values; the fields update on UpdateUI or when the dialog is enabled.
	/// </summary>
	public void Defaults()
	{
		scrollbarWidth = 20;
		contentHeightPercent = 85;
	}

	public void Save()
	{
		// Empty fields fall back to the Defaults values, 20 and 85; non-numeric text makes
		// int.Parse throw.
		if (!string.IsNullOrEmpty(scrollbarWidthInputField.text))
		{
			scrollbarWidth = int.Parse(scrollbarWidthInputField.text);
		}
		else
		{
			scrollbarWidth = 20;
		}
		if (!string.IsNullOrEmpty(contentHeightPercentInputField.text))
		{
			contentHeightPercent = int.Parse(contentHeightPercentInputField.text);
		}
		else
		{
			contentHeightPercent = 85;
		}
		base.gameObject.SetActive(false);
	}

	public JSONObject SaveJson()
	{
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		json.AddField("scrollbarWidth", scrollbarWidth);
		json.AddField("contentHeightPercent", contentHeightPercent);
		return json;
	}

	/// <summary>
	/// Expects both keys that SaveJson writes.
	/// </summary>
	public void LoadJson(JSONObject json)
	{
		scrollbarWidth = (int)json.GetField("scrollbarWidth").i;
		contentHeightPercent = (int)json.GetField("contentHeightPercent").i;
	}
}
