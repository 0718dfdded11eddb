/*
 * Keeps star thresholds and the score in public fields, refreshed by notification handlers
 * registered only while the component is enabled, and each GUI pass draws them as one box inside
 * debugRect.
 */
using System;
using MidaVel.Plugin.Backend;
using UnityEngine;

public class DebugStarsView : MonoBehaviour
{
    public bool show = true;

    public int[] stars;
    public int score;
    public Rect debugRect;

    /// <summary>
    /// Registration is paired with OnDisable so the handlers stop receiving notifications once the
    /// component is disabled.
    /// </summary>
    private void OnEnable()
    {
        Notifications.Instance.Register("score updated with new value", ScoreUpdated);

        Notifications.Instance.Register("new starszz", Setup);
    }

    private void OnDisable()
    {
        Notifications.Instance.Unregister("score updated with new value", ScoreUpdated);

        Notifications.Instance.Unregister("new starszz", Setup);
    }

    private void Setup(object payload)
    {
        // Payloads of any other type are ignored, keeping the previous array.
        if (payload is int[])
        {
            stars = payload as int[];
        }
    }

    private void ScoreUpdated(object payload)
    {
        if (payload is int)
        {
            score = (int)payload;
        }
    }

    private void OnGUI()
    {
        if (show)
        {
            GUILayout.BeginArea(debugRect);

            var str = "";
            // Index 0 is labelled as one star; for stars {100, 250} and score 180 the box reads "1
            // star(s): 100", "2 star(s): 250", "points: 180".
            for (int i = 0; i < stars.Length; i++)
            {
                str += string.Format("{0} star(s): {1}", i + 1, stars[i]) + Environment.NewLine;
            }
            str += "points: " + score;

            GUILayout.Box(str);
            GUILayout.EndArea();            
        }
    }       
}
