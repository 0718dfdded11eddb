/*
 * Points of the main camera's view in world space.
 */
using UnityEngine;

public static class CameraHelper
{
    public static Vector3 BottomCenter { get { return Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2f, 0f, 0f)); } }
}
