/*
 * Debug overlay that stores the last integer sent with "turns updated" and, while show is set,
 * draws it in a box inside GUIRect.
 */
using UnityEngine;
using MidaVel.Plugin.Backend;

public class DebugTurnsLeftView : MonoBehaviour
{
    [SerializeField]
    protected Rect GUIRect;
    public bool show;
    protected int turnsLeft;

    void OnEnable()
    {
        Notifications.Instance.Register("turns updated", OnTurnsUpdated);
    }

    void OnDisable()
    {
        Notifications.Instance.Unregister("turns updated", OnTurnsUpdated);
    }

    protected void OnTurnsUpdated(object payload)
    {
        // Payloads that are not an int are ignored, so the last value is kept.
        if (payload is int)
            turnsLeft = (int)payload;
    }

    private void OnGUI()
    {
        if (show)
        {
			GUILayout.BeginArea(GUIRect);

			GUILayout.Box("turns left \n" + turnsLeft);

			GUILayout.EndArea();
        }
    }
}
