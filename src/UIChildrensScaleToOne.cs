using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Xml.Serialization;

/// <summary>
/// Each frame resets every child's scale to one, undoing scale changes made by layout or
/// reparenting.
/// </summary>
public class UIChildrensScaleToOne : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        for(int i = 0; i < transform.childCount; ++i)
        {
            // Children without a RectTransform make this line throw.
            transform.GetChild(i).GetComponent<RectTransform>().localScale = Vector3.one;
        }
	}
}
