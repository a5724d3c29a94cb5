/*
 * Lists the manager's playlists as rows and tracks which row is selected. Each showing asks the
 * manager to load playlists and rebuilds the rows when they arrive; hiding destroys the rows and
 * stops listening. Setting selectedItem highlights that row and clears the others, and
 * RemovePlaylist asks the manager to delete the selected playlist.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlaylistsGrid : MonoBehaviour
{
    public PlaylistUI _selectedItem;
    public PlaylistUI selectedItem
    {
        get
        {
            return _selectedItem;
        }
        set
        {
            _selectedItem = value;
            ChangeSelection(value);
        }
    }

    private void Awake()
    {
        // PlaylistAdded is subscribed once in Awake and never dropped; its handler does nothing.
        MediaControlManager.Instance.PlaylistAdded += OnPlaylistAdded;
    }

    private void OnEnable()
    {
        MediaControlManager.Instance.PlaylistsLoaded += OnPlaylistsLoaded;
        MediaControlManager.Instance.StartLoadPlaylists();
    }

    private void OnDisable()
    {
        Clear();
        MediaControlManager.Instance.PlaylistsLoaded -= OnPlaylistsLoaded;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ChangeSelection(PlaylistUI playlistUI)
    {
        int count = transform.childCount;
        // Every child must carry a PlaylistUI; setting null clears the highlight on all rows.
        for (int i = 0; i < count; i++)
        {
            PlaylistUI item = transform.GetChild(i).GetComponent<PlaylistUI>();
            if (item == playlistUI)
            {
                item.Select(true);
            }
            else
            {
                item.Select(false);
            }
        }
    }

    public void OnPlaylistsLoaded(List<Playlist> playlists)
    {
        LoadListFromManager();
    }

    public void OnPlaylistAdded(Playlist playlist)
    {

    }

    public void Clear()
    {
        int count = transform.childCount;
        for (int i = 0; i < count; i++)
        {
            // Destroy is deferred to the end of the frame, so for the rest of that frame the old
            // rows stay as children next to any rows just added.
            Destroy(transform.GetChild(i).gameObject);
        }
    }


    public void LoadListFromManager()
    {
        Clear();
        foreach (var item in MediaControlManager.Instance.playlists)
        {
            PlaylistUI ui = Instantiate(MediaControlManager.Instance.PlaylistUIPrefab).GetComponent<PlaylistUI>();
            ui.playlist = item;
            Add(ui);
        }
    }

    public void Add(PlaylistUI item)
    {
        // Setting parent directly keeps the world scale, so the local scale is reset to one
        // afterwards.
        item.transform.parent = this.transform;
        item.transform.localScale = Vector3.one;
    }

    public void RemovePlaylist()
    {
        // Does nothing when no row is selected.
        if (selectedItem != null)
        {
            MediaControlManager.Instance.RemovePlaylist(selectedItem.playlist);
        }
    }
}
