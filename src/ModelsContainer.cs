// Stand-in for the project's missing ModelsContainer: the keeper of the 3D model render rigs.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps one ModelBox per model id. Boxes stand apart along x, so each camera sees only its own
/// model (all models are on layer 8).
/// </summary>
public class ModelsContainer : MonoBehaviour
{
    public const int MODEL_LAYER = 8;
    public int textureSize = 512;
    public float spacing = 100;

    private readonly Dictionary<string, ModelBox> boxes = new Dictionary<string, ModelBox>();
    private int placed;

    /// <summary>
    /// A new box for id; a box already kept under id (a model loaded again) is replaced.
    /// </summary>
    public ModelBox Add(string id)
    {
        Remove(id);
        GameObject go = new GameObject("ModelBox " + id);
        go.transform.SetParent(transform, false);
        go.transform.localPosition = new Vector3(spacing * ++placed, 0, 0);
        ModelBox box = go.AddComponent<ModelBox>();

        box.modelParent = new GameObject("ModelParent").transform;
        box.modelParent.SetParent(go.transform, false);

        GameObject cam = new GameObject("Camera");
        cam.transform.SetParent(go.transform, false);
        cam.transform.localPosition = new Vector3(0, 0, -10);
        box.renderCamera = cam.AddComponent<Camera>();
        box.renderCamera.cullingMask = 1 << MODEL_LAYER;
        box.renderTexture = new RenderTexture(textureSize, textureSize, 16);
        box.renderCamera.targetTexture = box.renderTexture;

        boxes[id] = box;
        return box;
    }

    public void Remove(string id)
    {
        ModelBox box;
        if (id == null || !boxes.TryGetValue(id, out box))
        {
            return;
        }
        boxes.Remove(id);
        if (box)
        {
            box.renderCamera.targetTexture = null;
            Destroy(box.renderTexture);
            Destroy(box.gameObject);
        }
    }
}
