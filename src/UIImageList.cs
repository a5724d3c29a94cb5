using UnityEngine;

/// <summary>
/// The list of picked images, one ImageItem row each.
/// </summary>
public class UIImageList : MonoBehaviour
{
    public GameObject itemPrefab;

    public void addItem(Texture2D texture, string name)
    {
        ImageItem item = Instantiate(itemPrefab, transform, false).GetComponent<ImageItem>();
        item.image.texture = texture;
        item.name.text = name;
    }
}
