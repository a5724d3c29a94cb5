// Stand-in for the project's missing ModelBox: the render rig of one 3D model.
using UnityEngine;

/// <summary>
/// Render rig of one 3D model: modelParent holds the loaded model in front of renderCamera, which
/// draws the model layer into renderTexture for the page's RawImage. objBytes keeps the OBJ file
/// so the layout can upload it again.
/// </summary>
public class ModelBox : MonoBehaviour
{
    public Transform modelParent;
    public Camera renderCamera;
    public RenderTexture renderTexture;
    public byte[] objBytes;
}
