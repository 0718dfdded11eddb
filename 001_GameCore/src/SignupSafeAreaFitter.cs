/*
 * Stretches the root CanvasScaler's reference height by the share of screen height the safe area
 * leaves out, recomputed at start and on dimension changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class SignupSafeAreaFitter : MonoBehaviour
{
    [SerializeField]
    private CanvasScaler canvasScaler;

    [SerializeField]
    private Vector2 referenceResolution = new Vector2(375, 667);

    void Start()
    {
        Apply(Screen.safeArea);
    }

    void Apply(Rect safeArea)
    {
        if (canvasScaler == null)
        {
            canvasScaler = transform.root.GetComponent<CanvasScaler>();
        }
        // With a safe area 1800 of 2000 pixels high, the ratio is 0.9 and the reference height
        // becomes 667 × 1.1 ≈ 733.7; a full-screen safe area keeps 667.
        var screenRatio = safeArea.height / Screen.height;
        
        canvasScaler.referenceResolution = referenceResolution.With(
            y: referenceResolution.y * (2 - screenRatio)
        );
    }

    void OnRectTransformDimensionsChange()
    {
        Apply(Screen.safeArea);
    }
}
