/*
 * Holds a string list box reference; its Start and Update are empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelErrorEditPlaylist : MonoBehaviour
{
    public StringListBox errorListBox;

    private void Start()
    {
    }

    private void Update()
    {
    }
}
