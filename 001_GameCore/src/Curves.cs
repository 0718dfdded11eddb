/*
 * The animation curves the tweens share, over time 0 to 1.
 */
using UnityEngine;

public class Curves
{
    public static readonly Curves Instance = new Curves();

    /// <summary>
    /// A new curve on every get, so a caller may change it without touching anyone else's.
    /// </summary>
    public static AnimationCurve Linear
    {
        get { return new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f)); }
    }

    /// <summary>
    /// Rises to 1.2 at 0.6, then settles at 1.
    /// </summary>
    public AnimationCurve StaticScaleBounce = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.6f, 1.2f), new Keyframe(1f, 1f));
    /// <summary>
    /// Starts at slope 3, so it moves fast at first and then eases into 1.
    /// </summary>
    public AnimationCurve Logarithmic = new AnimationCurve(new Keyframe(0f, 0f, 3f, 3f), new Keyframe(1f, 1f));
    /// <summary>
    /// Has the same fast start, but passes 1.1 at 0.7 before settling at 1.
    /// </summary>
    public AnimationCurve Overshoot = new AnimationCurve(new Keyframe(0f, 0f, 3f, 3f), new Keyframe(0.7f, 1.1f), new Keyframe(1f, 1f));
}
