/*
 * Edits a mesh through child handles: the first OnEnable places one tagged handle per vertex at
 * its world position, and Update writes handle positions back into the shared mesh every frame.
 */
using UnityEngine;

namespace Puppet2D
{
[ExecuteInEditMode]
public class Puppet2D_VertHandler : MonoBehaviour
{
	private Mesh mesh;
	private Vector3[] verts;
	private Vector3 vertPos;
	private GameObject[] handles;
	
	void OnEnable()
	{
		mesh = GetComponent<MeshFilter>().sharedMesh;
		
		verts = mesh.vertices;
		// Handles made by an earlier OnEnable are kept and used again.
		if (handles != null) return;
		handles = new GameObject[verts.Length];
		
		for (int i=0; i<verts.Length; i++)
		{	vertPos = transform.TransformPoint(verts[i]);
			var handle = new GameObject("handle");
			handle.transform.position = vertPos;
			handle.transform.parent = transform;
			handle.tag = "handle";
			handles[i] = handle;
			print (vertPos);
		}
	}

	private void Update()
	{
		for (int i=0; i<verts.Length; i++)
		{
			// Handles are children of this transform, so their local position is back in mesh
			// space.
			verts[i] = handles[i].transform.localPosition;
		}
		
		mesh.vertices = verts;
		mesh.RecalculateBounds();
		mesh.RecalculateNormals();
	}
}
}
