/*
 * Shows a 3D model loaded from an OBJ source in a RawImage by registering it with the shared
 * models container, which supplies a parent transform and a render texture. Init(path) loads from
 * a file and creates a random Id, while Init(lines) reuses an Id already set. The two scrollbars
 * drive the parent's yaw and uniform scale.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIModelView : MonoBehaviour
{
    public string Id;
    public Scrollbar rotScrollbar;
    public Scrollbar scaleScrollbar;

	public ModelBox _modelBox;
	public ModelBox modelBox
    {
		get
        {
			return _modelBox;
        }
		set
        {
			_modelBox = value;
        }
    }

	public RawImage rawImage => GetComponent<RawImage>();

	public void Init(string path)
	{
		var obj = OBJLoader.LoadOBJFile(path);
		// Random.Range with ints excludes the upper bound, so the Id lies in 1 to 9999999.
		Id = UnityEngine.Random.Range(1, 10000000).ToString();
		modelBox = EditContent.instance.modelsContainer.Add(Id);
		obj.transform.parent = modelBox.modelParent;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.GetChild(0).localScale = new Vector3(1f, 1f, 1f);
		obj.transform.GetChild(0).gameObject.layer = ModelsContainer.MODEL_LAYER;
		rawImage.texture = modelBox.renderTexture;
		setModelRotation();
        setModelScale();
    }

	/// <summary>
	/// Id must be set before this call, since it names both the loaded object and the container
	/// entry. Unlike the path overload, this one does not apply the scrollbar rotation and scale.
	/// </summary>
	public void Init(string[] lines)
	{
		var obj = OBJLoader.LoadOBJFile(Id, lines);
		modelBox = EditContent.instance.modelsContainer.Add(Id);
		obj.transform.parent = modelBox.modelParent;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.GetChild(0).localScale = new Vector3(1f, 1f, 1f);
		obj.transform.GetChild(0).gameObject.layer = ModelsContainer.MODEL_LAYER;
		rawImage.texture = modelBox.renderTexture;
	}

	// Start is called before the first frame update
	void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

	public void setModelRotation()
    {
		// Returns early on calls made before either Init has created a box.
		if (modelBox == null)
		{
			return;
		}
		// Maps the scrollbar's 0 to 1 range to a yaw of 0 to 360 degrees, so 0.25 gives 90.
		var rotY = rotScrollbar.value * 360f;
		modelBox.modelParent.eulerAngles = new Vector3(0f, rotY, 0f);
	}

	public void setModelScale()
    {
		if (modelBox == null)
		{
			return;
		}
		// Scale runs from 0 to 2, so 0.5 gives the unscaled size of 1 and 0 shrinks the model to
		// nothing.
		var scale = scaleScrollbar.value * 2f;
		modelBox.modelParent.localScale = new Vector3(scale, scale, scale);
	}

	public void RemoveFromScene()
	{
		// Only the container entry is removed by Id, and this component itself is left in place.
		EditContent.instance.modelsContainer.Remove(Id);
	}	
}
