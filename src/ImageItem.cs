/*
 * Component holding a RawImage and a Text label, both public fields set from outside.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageItem : MonoBehaviour
{
    public RawImage image;
    public Text name;
}
