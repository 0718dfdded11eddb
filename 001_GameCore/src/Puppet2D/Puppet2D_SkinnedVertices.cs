/*
 * While playing, draws a wire cube at each skinned vertex's blended position. Start stores each
 * vertex's nonzero-weight bones along with the vertex's offset in each bone's local space.
 * OnDrawGizmos re-blends those offsets through the bones' current transforms.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Puppet2D
{
[ExecuteInEditMode]
public class Puppet2D_SkinnedVertices : MonoBehaviour
{
	private Mesh mesh;

	/// <summary>
	/// One list per vertex, in vertex order, so OnDrawGizmos can index it by vertex number.
	/// </summary>
	private List <List<Bone>> allBones = new List <List<Bone>>();

	void Start ()
	{
		SkinnedMeshRenderer smr = GetComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
		mesh = smr.sharedMesh;
		for (int vi = 0; vi < mesh.vertexCount; vi++)
		{
			Vector3 vert = mesh .vertices [vi];
			vert = transform.TransformPoint(vert);
        		BoneWeight weight = mesh.boneWeights[vi];
        		int[] indeces = {weight.boneIndex0, weight.boneIndex1, weight.boneIndex2, weight.boneIndex3};
        		float[] weights = { weight.weight0, weight.weight1, weight.weight2, weight.weight3 };

		    	List<Bone> bones = new List<Bone>();
		    	allBones.Add(bones);
		    	for (int i = 0; i < 4; i++)
			{
		        	// Zero-weight slots are skipped, so a vertex's list holds between zero and
		        	// four bones.
		        	if (weights[i] > 0)
				{
		            		Bone b = new Bone();
		           			bones.Add(b);

		            		b.bone = smr.bones[indeces[i]];
		            		b.weight = weights[i];
		            		b.delta = b.bone.InverseTransformPoint(vert);
		        	}
			}
		}
    }

	private class Bone
	{ 
		public Transform bone;
		public float weight;
		public Vector3 delta;
	}

    void OnDrawGizmos()
    {
	if (Application.isPlaying && enabled)
	{
        	for (int vertCont = 0; vertCont < mesh.vertexCount; vertCont++)
		{
		    	List <Bone> myBones = allBones[vertCont];
			Vector3 direction = Vector3.zero;
        		foreach (Bone myBone in myBones)
		    	{
            			// Weighted sum of each bone's current world position for the stored
            			// offset.
            			direction += myBone.bone.TransformPoint(myBone.delta) * myBone.weight;
        		}
		    
        		int bCount = myBones.Count;
        		// Four bones draw red, three blue, two green, one or none black; the cube side is
        		// 0.05 per bone, so 0.2 at four.
        		Gizmos.color = bCount == 4 ? Color.red : bCount == 3 ? Color.blue : bCount == 2 ? Color.green : Color.black;

        		Gizmos.DrawWireCube(direction, bCount * .05f * Vector3.one);

		    	Vector3 normal = Vector3.zero;
        		foreach (Bone myBone in myBones)
		    	{
            			normal += myBone.bone.TransformDirection(mesh.normals[vertCont]) * myBone.weight;
        		}
		    }
		}
	}
}
}
