/*
 * Pops of popcorn flying from the board to the popcorn goal: each pop starts at the board cell
 * that was hit and, once it has landed on the goal, runs the given action and goes.
 */
using System;
using System.Collections;
using UnityEngine;

namespace GameCore
{
    public class PopCornController : MonoBehaviour
    {
        [SerializeField] protected GameObject pop;
        [SerializeField] protected float flyTime = 0.5f;

        public void CreateNewPop(Vector2 boardPosition, Vector3 goalPosition, Action landed)
        {
            var made = Instantiate(pop, boardPosition, Quaternion.identity, transform);
            StartCoroutine(Fly(made.transform, goalPosition, landed));
        }

        IEnumerator Fly(Transform made, Vector3 goalPosition, Action landed)
        {
            var start = made.position;
            for (float t = 0f; t < 1f; t += Time.deltaTime / flyTime)
            {
                made.position = Vector3.Lerp(start, goalPosition, t);
                yield return null;
            }
            landed();
            Destroy(made.gameObject);
        }
    }
}
