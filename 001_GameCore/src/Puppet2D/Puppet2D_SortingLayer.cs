/*
 * Holds hidden per-object data: an offset, default UVs, an initialized flag and bounds.
 */
using UnityEngine;

namespace Puppet2D
{
public class Puppet2D_SortingLayer : MonoBehaviour
{
   [HideInInspector]public Vector2 offsetAmount;
   [HideInInspector]public Vector2[] uvsDefault;
   [HideInInspector]public bool initialized;
   [HideInInspector]public Bounds bounds;
}
}
