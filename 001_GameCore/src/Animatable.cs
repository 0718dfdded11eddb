/*
 * An object that object animations (AnimateTo) move, and how long a move of it takes.
 */
using UnityEngine;

public class Animatable : MonoBehaviour
{
    public float moveTime = 0.5f;
}
