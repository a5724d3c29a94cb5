/*
 * Lets the user pick a map image through the same chooser window used for backgrounds, then
 * records the chosen texture with its on-screen size. SaveMap returns 0 after passing a present
 * texture to FileManager.addImage, and 1 when background has none.
 */
using System.Windows.Forms;
using UnityEngine;
using UnityEngine.UI;

public class MapSettings : MonoBehaviour
{
    public RawImage background;

    public int widthMap;
    public int heightMap;

    public Texture TextureMap;
    
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    public void ChooseMap()
    {
        ChooseLogoDynamic logoDynamic = Constructor.instance.transform.Find("ChooseButtonBackgroundWindow").GetComponent<ChooseLogoDynamic>();
        logoDynamic.preview = null;
        logoDynamic.target = background;
        logoDynamic.gameObject.SetActive(true);
        EditContent.instance.UIMaskWindow.EnableMask(logoDynamic.transform);
        logoDynamic.noImage.transform.Find("SiteAsBg").gameObject.SetActive(true);
    }
    /// <summary>
    /// widthMap and heightMap are the RawImage's sizeDelta truncated to int, which equals its pixel
    /// size only when its anchors do not stretch.
    /// </summary>
    public int SaveMap()
    {
        Debug.Log("Start Save map");
        TextureMap = background.texture;
        Debug.Log(TextureMap);
        if (TextureMap)
        {
            RectTransform rt = background.GetComponent<RectTransform>();
            widthMap = (int)rt.sizeDelta.x;
            heightMap = (int)rt.sizeDelta.y;
            FileManager.addImage(TextureMap);
            return 0;
        }
        else
        {

            return 1;
        }

    }
}
