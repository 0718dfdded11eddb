/*
 * Positions this UI element over a world point seen by the main camera, relative to the canvas
 * centre.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlaceUIElementAtWorldPosition : MonoBehaviour
{
    #region PRIVATE_VARIABLES

    [SerializeField] private RectTransform rectTransform;
    [SerializeField] private Vector2 uiOffset;
    [SerializeField] private Canvas canvas;

    #endregion PRIVATE_VARIABLES

    #region UNITY_CALLBACKS

    void Start()
    {
       

    }

   
    #endregion UNITY_CALLBACKS

    #region PUBLIC_METHODS

    public void MoveToClickPoint(Vector3 objectTransformPosition)
    {
         rectTransform = GetComponent<RectTransform>();
        // Both rectTransform and uiOffset are overwritten on each call. A 1080 by 1920 canvas and
        // viewport point (0.5, 0.25) give (540, 480) minus (540, 960), so localPosition is (0,
        // -480).
        uiOffset = new Vector2(canvas.GetComponent<RectTransform>().sizeDelta.x / 2f, canvas.GetComponent<RectTransform>().sizeDelta.y / 2f);

        var viewportPoint = (Vector2)Camera.main.WorldToViewportPoint(objectTransformPosition);
        var proportionalPosition = new Vector2(viewportPoint.x * canvas.GetComponent<RectTransform>().sizeDelta.x, viewportPoint.y * canvas.GetComponent<RectTransform>().sizeDelta.y);
        rectTransform.localPosition = proportionalPosition - uiOffset;
    }
    #endregion PUBLIC_METHODS
}
