/*
 * Shared tuning for the board's animations: curves, effect prefabs and timing values. Reaction
 * coroutines read them through boardView.AnimationData, so a change here reaches every reaction
 * that reads the field.
 */
using UnityEngine;

public class BoardAnimationData : MonoBehaviour {
    /// <summary>
    /// Curves are sampled with Evaluate(t) as t moves between 0 and 1. Their output is used either
    /// as the lerp fraction between two positions or directly as a scale factor.
    /// </summary>
    public AnimationCurve Fall;
    public AnimationCurve Remove;
    public AnimationCurve Smooth;
    public AnimationCurve Transform;
    public AnimationCurve Gather;
    public AnimationCurve Explode;
    public AnimationCurve Spawn;
    public AnimationCurve CombinedSpawn;
    public AnimationCurve CombinedSpawnAndRemove;
    public AnimationCurve BombShake;

    /// <summary>
    /// The undo booster samples this with LerpUnclamped when restored tiles land, so values above 1
    /// overshoot the cell position.
    /// </summary>
    public AnimationCurve RewindLand;

    // Prefabs //
    public GameObject boosterShufflePrefab;
    public GameObject boosterDrillPrefab;
    public GameObject boosterShurikenPrefab;
    public GameObject boosterKatanaPrefab;
    public GameObject constructionWorkerSquirrel;
    public GameObject combineParticles;
    public GameObject combineBombParticles;

    public GameObject arrowParticles;
    public GameObject arrowParticlesOnHit;
    public GameObject acornExplodeParticles;
    public GameObject acornAcornExplosion;
    public GameObject acornAcornGathering;
    public GameObject acornTrailParticles;
    public GameObject bombexplosionParticles;
    public GameObject bubbleParticles;
    public GameObject matchParticles;
    public GameObject ghostParticles;
    public GameObject slimeParticles;
    public GameObject giantBombExplosion;

    public GameObject undoClockAnimation;

    /// <summary>
    /// Of these, the shown reactions read transformSpeed as a per-second rate and transformDelay as
    /// seconds before a combined piece appears.
    /// </summary>
    public float fallSpeed = 4f;
    public float removeSpeed = .02f;
    public float transformSpeed = 1f;
    public float transformDelay = .4f;
    public float explodeTime = 1.1f;
    public float bombExplodeDelay = 2.1f;
    public float bigBombExplodeDelay = 2.1f;
    public float arrowSpeed = .2f;
    public float arrowRemoveTilesDelay = .03f;
    public float acornRemoveDelay = 1.2f;
    public float basicSoundPitch = 1f;
    public float acornRingDelay = .1f;

    /// <summary>
    /// Not shown in the Inspector; the undo booster sets tile y scale to 1 / boardScale, about
    /// 1.087 with this default.
    /// </summary>
    [HideInInspector]
    public float boardScale = .92f;
}
