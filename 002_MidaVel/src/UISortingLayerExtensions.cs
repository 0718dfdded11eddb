/*
 * Applies a UISortingLayer to an object's Canvas by writing the enum's numeric value as
 * sortingOrder; objects without a Canvas are left unchanged.
 */
using UnityEngine;

public static class UISortingLayerExtensions
{
    public static void Set(this UISortingLayer sortingLayer, GameObject gameObject)
    {
        var canvas = gameObject.GetComponent<Canvas>();
        if (canvas != null)
        {
            canvas.sortingOrder = (int) sortingLayer;
        }
    }
}
