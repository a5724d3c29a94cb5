using UnityEngine;

public class SphereMirror : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{
		// Mesh.uv returns a copy, so each u is flipped as 1 - u (0.25 becomes 0.75) to mirror left
		// to right, then assigned back.
		Vector2[] uv = transform.GetComponent<MeshFilter>().mesh.uv;
		for (int i = 0; i < uv.Length; ++i)
		{
			uv[i] = new Vector2(1.0f - uv[i].x, uv[i].y);
		}
		transform.GetComponent<MeshFilter>().mesh.uv = uv;
	}
	
	// Update is called once per frame
	void Update () {
	
	}


}
