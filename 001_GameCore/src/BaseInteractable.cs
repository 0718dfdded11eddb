/*
 * Empty MonoBehaviour base that Clickable, Draggable and Holdable derive from.
 */
using UnityEngine;

public class BaseInteractable : MonoBehaviour
{

}
