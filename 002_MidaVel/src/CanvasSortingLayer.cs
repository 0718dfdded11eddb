/*
 * When enabled, writes the chosen sorting layer's order onto this object's Canvas.
 */
using UnityEngine;

public class CanvasSortingLayer : MonoBehaviour
{
    public UISortingLayer SortingLayer;
    void OnEnable()
    {
        SortingLayer.Set(gameObject);
    }
}
