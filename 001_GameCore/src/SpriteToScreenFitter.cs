/*
 * Scales this object evenly on enable so one world unit spans heightOnScreen pixels of the main
 * orthographic camera; with no main camera it does nothing.
 */
using UnityEngine;

public class SpriteToScreenFitter : MonoBehaviour
{
    [SerializeField]
    private float heightOnScreen;

    private void OnEnable()
    {
        SetScale();
    }

    private void SetScale()
    {
        Camera cam = Camera.main;
        if (cam == null)
        {
            return;
        }
        var targetRatio = heightOnScreen/cam.pixelRect.height;
        var newScale = 2 * cam.orthographicSize * targetRatio;

        transform.localScale = new Vector3(newScale, newScale, newScale);
    }
}
