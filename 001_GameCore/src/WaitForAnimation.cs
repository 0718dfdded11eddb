/*
 * A reaction that, when it has conditions, waits until every one of them is true or one second has
 * passed. With an empty list it finishes at once.
 */
using GameCore;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WaitForAnimation : Reaction
{
    public List<bool> conditions = new List<bool>();

    float waitTime = 1;
    public override IEnumerator DoExecute(IBoardView boardView)
    {
        if (conditions.Count > 0)
        {
            Debug.Log("Condition to wait for " + conditions[0].ToString());
            float start = Time.time;
            // The lambda rereads the list each frame, so entries changed elsewhere while the
            // reaction waits are picked up.
            yield return new WaitUntil(() => (conditions.All(x => x) || Time.time > start + waitTime));
        }
    }
}
