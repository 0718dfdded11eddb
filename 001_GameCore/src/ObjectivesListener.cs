/*
 * Component whose Start and Update methods have empty bodies.
 */
using UnityEngine;
using GameCore;


public class ObjectivesListener : MonoBehaviour {
	void Start () {
		
	}
	

	void Update () {
		
	}
}
