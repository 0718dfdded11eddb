/*
 * Debug overlay that keeps the latest objectives array. It replaces single entries as objective
 * updates arrive and draws one box per objective when show is set.
 */
using UnityEngine;
using GameCore;
using MidaVel.Plugin.Backend;
using System;

public class DebugObjectivesView : MonoBehaviour
{
    public Rect viewRect;
    public Objective[] objectives;
    public bool show;

    private void OnEnable()
    {
        Notifications.Instance.Register("New Objectives Added", OnNewObjectivesAdded);
        Notifications.Instance.Register("Objective Updated", OnObjectiveUpdated);
    }

    private void OnDisable()
    {
        Notifications.Instance.Unregister("New Objectives Added", OnNewObjectivesAdded);
        Notifications.Instance.Unregister("Objective Updated", OnObjectiveUpdated);
    }

    public void OnNewObjectivesAdded(object payload)
    {
        if (payload is Objective[])
        {
            objectives = payload as Objective[];
        }
    }

    /// <summary>
    /// Finds the entry whose type and Element both match the update and replaces it. If no entry
    /// matches, it throws InvalidOperationException.
    /// </summary>
    public void OnObjectiveUpdated(object payload)
    {
        if (payload is Objective)
        {
            Objective objective = (Objective)payload;
            for (int i = 0; i < objectives.Length; i++)
            {
                if (objectives[i].type == objective.type && objectives[i].Element == objective.Element)
                {
                    objectives[i] = objective;
                    return;
                }
            }

            throw new InvalidOperationException(string.Format("objective with objective type {0} and element {1} not found",objective.type.ToString(),objective.Element.ToString()));
        }
    }

    private void OnGUI()
    {
        // Nothing is drawn until a "New Objectives Added" payload has arrived and show is true.
        if (objectives != null && show)
        {
            GUILayout.BeginArea(viewRect);
            GUILayout.BeginHorizontal();

            // The boxes are laid out side by side inside viewRect. Each box lists the type, the
            // element, the goal size and the amount achieved.
            foreach (Objective goal in objectives)
            {
                GUILayout.Box(goal.type.ToString() + Environment.NewLine + goal.Element + Environment.NewLine + "goal:" + goal.size + Environment.NewLine + "achieved: " + goal.achieved);
            }
            GUILayout.EndHorizontal();
            GUILayout.EndArea();
        }

    }
}
