/*
 * On Start, fills the sibling InputField with sample text containing two link tags and copies it
 * into output_text; Out repeats that copy on demand.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExampleInputText : MonoBehaviour
{
	public TextWithEvents output_text;

	void Start ()
	{
		if (output_text != null && GetComponent <InputField>() != null) {
			GetComponent <InputField>().text = "Привет! Вот <color=#ffffffff><a href=link1>ссылка!</a></color>\nА вот еще <color=#ffffffff><a href=link2>одна...</a></color>";
			Out();
		}
	}

	public void Out ()
	{
		if (output_text != null && GetComponent <InputField>() != null) {
			output_text.text = GetComponent <InputField>().text;
		}
	}
}
