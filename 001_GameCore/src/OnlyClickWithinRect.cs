/*
 * Canvas raycast filter that accepts hits only inside rt, or only outside it when invert is set.
 */
using UnityEngine;

public class OnlyClickWithinRect : MonoBehaviour, ICanvasRaycastFilter
{
    public RectTransform rt;
    public bool invert;

    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        bool isValid = GetValidClickPoint(sp, eventCamera);

        // Returning false lets the click pass through this graphic to whatever lies beneath.
        if (!invert)
            return isValid;
        else
            return !isValid;
    }

    public bool GetValidClickPoint(Vector2 screenPoint, Camera camera)
    {
        return RectTransformUtility.RectangleContainsScreenPoint(rt, screenPoint, camera);
    }
}
