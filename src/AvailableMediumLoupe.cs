/*
 * Holds the loupe width, height and zoom factor, shows them in the dialog's fields and slider, and
 * writes or reads them as JSON.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class AvailableMediumLoupe : MonoBehaviour
{
	private int loupeWidth;

	private int loupeHeight;

	private int loupeFactor;

	public InputField loupeWidthInputField;

	public InputField loupeHeightInputField;

	public Text loupeFactorText;

	public Slider loupeFactorSlider;

	private void Awake()
	{
		// Keeps the factor label in step with the slider, since Save reads the factor from the
		// label.
		loupeFactorSlider.onValueChanged.AddListener(delegate(float v)
		{
			loupeFactorText.text = v.ToString();
		});
	}

	private void OnEnable()
	{
		UpdateUI();
	}

	public void UpdateUI()
	{
		loupeWidthInputField.text = loupeWidth.ToString();
		loupeHeightInputField.text = loupeHeight.ToString();
		loupeFactorSlider.value = loupeFactor;
		loupeFactorText.text = loupeFactor.ToString();
	}

	/// <summary>
	/// Only sets the values; UpdateUI or enabling the dialog shows them.
	/// </summary>
	public void Defaults()
	{
		loupeWidth = 360;
		loupeHeight = 360;
		loupeFactor = 2;
	}

	public void Save()
	{
		// An empty width takes the height, making the loupe square; with both fields empty it
		// falls back to 360 by 360. Non-numeric text makes int.Parse throw.
		if (!string.IsNullOrEmpty(loupeWidthInputField.text))
		{
			loupeWidth = int.Parse(loupeWidthInputField.text);
		}
		else if (!string.IsNullOrEmpty(loupeHeightInputField.text))
		{
			loupeHeight = int.Parse(loupeHeightInputField.text);
			loupeWidth = loupeHeight;
		}
		else
		{
			loupeWidth = 360;
		}
		if (!string.IsNullOrEmpty(loupeHeightInputField.text))
		{
			loupeHeight = int.Parse(loupeHeightInputField.text);
		}
		else
		{
			loupeHeight = loupeWidth;
		}
		loupeFactor = int.Parse(loupeFactorText.text);
		base.gameObject.SetActive(false);
	}

	public JSONObject SaveJson()
	{
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		json.AddField("loupeWidth", loupeWidth);
		json.AddField("loupeHeight", loupeHeight);
		json.AddField("loupeFactor", loupeFactor);
		return json;
	}

	/// <summary>
	/// Expects the three keys that SaveJson writes.
	/// </summary>
	public void LoadJson(JSONObject json)
	{
		loupeWidth = (int)json.GetField("loupeWidth").i;
		loupeHeight = (int)json.GetField("loupeHeight").i;
		loupeFactor = (int)json.GetField("loupeFactor").i;
	}
}
