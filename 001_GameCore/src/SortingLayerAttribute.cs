/*
 * Marker attribute for inspector fields; it declares no members or data.
 */
using UnityEngine;

public class SortingLayerAttribute : PropertyAttribute
{
    
}
