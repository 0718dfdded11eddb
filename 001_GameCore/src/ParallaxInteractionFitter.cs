/*
 * On Awake, sets the BoxCollider's width to its height times the screen aspect ratio, keeping
 * height and depth.
 */
using UnityEngine;

public class ParallaxInteractionFitter : MonoBehaviour
{
	private void Awake()
	{
		var collider = GetComponent<BoxCollider>();
		var height = collider.size.y;
		var width = ((float)Screen.width / Screen.height) * height;
		collider.size = new Vector3(width, collider.size.y, collider.size.z);
	}
}
