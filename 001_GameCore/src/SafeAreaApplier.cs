/*
 * Stretches this RectTransform's anchors over the screen's safe area, applying it at start and
 * again whenever its dimensions change.
 */
using UnityEngine;

public class SafeAreaApplier : MonoBehaviour
{
    private RectTransform panel;

    private bool onCooldown = false;

    private void Start()
    {
        Apply(Screen.safeArea);
    }

    public void Apply(Rect safeArea)
    {
        if (panel == null)
        {
            panel = GetComponent<RectTransform>();    
        }
        // Pixels become 0..1 anchor fractions: on a 1000×2000 screen, a safe area from y 100 with
        // height 1800 gives anchors y 0.05 to 0.95.
        Vector2 anchorMin = safeArea.position;
        Vector2 anchorMax = safeArea.position + safeArea.size;

        anchorMin.x /= Screen.width;
        anchorMin.y /= Screen.height;
        anchorMax.x /= Screen.width;
        anchorMax.y /= Screen.height;

        panel.anchorMin = anchorMin;
        panel.anchorMax = anchorMax;
    }

    void OnRectTransformDimensionsChange()
    {
        Apply(Screen.safeArea);
    }
}
