/*
 * One touch as InputManager hands it on: where it is on the screen, its finger, and whether it is
 * over the UI.
 */
using UnityEngine;

public class TouchData
{
    public Vector3 ScreenPosition;
    public int FingerID;
    public bool IsOverUI;
}
