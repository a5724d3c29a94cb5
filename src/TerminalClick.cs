/*
 * Reports pointer hover to the ClickMap above it: entering sets the map's terminal flag and its
 * click point to this element's RectTransform, and leaving clears the flag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TerminalClick : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public bool onTerminal = false;
    public ClickMap Map;
    public string TerminalDesc;
    // Start is called before the first frame update
    void Start()
    {
        // Start replaces any Map assigned in the inspector with the nearest ClickMap on this
        // object or its parents.
        Map = gameObject.GetComponentInParent<ClickMap>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        onTerminal = true;
        Map.isTerminal = true;
        Map.ClickPoint = gameObject.GetComponent<RectTransform>();
        Debug.Log("Enter");
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        onTerminal = false;
        // ClickPoint is left unchanged on exit; only the flags are cleared.
        Map.isTerminal = false;
        Debug.Log("Exit");
    }
}
