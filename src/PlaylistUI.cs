/*
 * One row in the playlist grid: shows a playlist's name and a selection marker, and on pointer
 * down makes itself the grid's selected row.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PlaylistUI : MonoBehaviour, IPointerDownHandler
{
    public Playlist _playlist;
    public Playlist playlist
    {
        get
        {
            return _playlist;
        }

        set
        {
            _playlist = value;
            lblName.text = value.Name;
        }
    }

    public Text lblName;

    public GameObject selection;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnPointerDown(PointerEventData e)
    {
        // The row must sit directly under a PlaylistsGrid, whose setter highlights this row and
        // clears the rest.
        this.transform.parent.GetComponent<PlaylistsGrid>().selectedItem = this;
    }

    public void Select(bool _value)
    {
        selection.SetActive(_value);
    }
}
