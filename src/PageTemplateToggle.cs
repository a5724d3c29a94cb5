/*
 * Holds a page template reference and has no behavior of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageTemplateToggle : MonoBehaviour
{
    public PageTemplate template;
}
