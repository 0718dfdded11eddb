/*
 * Sizes a target RectTransform between two set sizes according to the screen aspect ratio,
 * shrinking it as the screen gets wider. Set can run from Start, from Update in play mode, or from
 * Update in the editor, each chosen by its own flag.
 */
using UnityEngine;

[ExecuteInEditMode]
public class InverseUIAspectScaler : MonoBehaviour
{
    #region SERIALIZED_PRIVATE_VARIABLES

    [Header("Execution Context")]
    [SerializeField] private bool ExecuteOnStart;
    [SerializeField] private bool ExecuteOnUpdate;
    [SerializeField] private bool ExecuteInEditMode;

    [Header("Targets")]
    [SerializeField] bool adjustHeight;
    [SerializeField] bool adjustWidth;

    [Header("Target Rect")]
    [SerializeField] private RectTransform target;

    /// <summary>
    /// Index 1 is the size used at or below screenAspectRatios[1], and index 0 the size at or above
    /// screenAspectRatios[0]. An axis is left alone unless index 1 exceeds index 0 and index 0 is
    /// not negative.
    /// </summary>
    [Header("Size Span"), SerializeField] private float[] targetUIWidth = new float[2];
    [SerializeField] private float[] targetUIHeight = new float[2];

    [Header("Screen Aspect Ratios"), SerializeField] private float[] screenAspectRatios = new float[2];

    #endregion SERIALIZED_PRIVATE_VARIABLES

    #region PRIVATE_METHODS

    private void Start()
    {
        if (ExecuteOnStart)
        {
            Set();
        }
    }

    private void Update()
    {
        if (Application.isPlaying)
        {
            if (ExecuteOnUpdate)
            {
                Set();
            }
        }
        else if (ExecuteInEditMode)
        {
            Set();
        }
    }
    #endregion PRIVATE_METHODS
    #region PUBLIC_METHODS

    protected void Set()
    {
        var aspect = ((float)Screen.width / (float)Screen.height);

        var max = screenAspectRatios[0] - screenAspectRatios[1];
        // result runs from 0 to 1 and assumes screenAspectRatios[0] is greater than [1]. Ratios
        // 0.75 and 0.5 with widths 800 and 1000 at aspect 0.625 give 0.5 and a width of 900.
        var result = Mathf.Clamp(aspect - screenAspectRatios[1], 0, max) / (screenAspectRatios[0] - screenAspectRatios[1]);

        var width = target.sizeDelta.x;
        var height = target.sizeDelta.y;

        if (adjustWidth && targetUIWidth[1] > targetUIWidth[0] && targetUIWidth[0] >= 0)
        {
            var span = targetUIWidth[1] - targetUIWidth[0];
            width = targetUIWidth[1] - span * result;
        }

        if (adjustHeight && targetUIHeight[1] > targetUIHeight[0] && targetUIHeight[0] >= 0)
        {
            var span = targetUIHeight[1] - targetUIHeight[0];
            height = targetUIHeight[1] - span * result;
        }

        target.sizeDelta = new Vector2(width, height);
    }

    #endregion PUBLIC_METHODS
}
