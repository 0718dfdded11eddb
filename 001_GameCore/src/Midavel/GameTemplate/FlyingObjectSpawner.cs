/*
 * Spawns reward objects at an origin transform and animates each one to a target, spacing the
 * spawns over a set time by a curve and reporting progress through callbacks. SpawnFlyingObjects
 * starts the ObjectSpawning coroutine, which caps the object count, computes a delay for each
 * object and calls SpawnObject once per object. SpawnObject instantiates the prefab, can match its
 * size to the origin and target RectTransforms, and plays an AnimateTo whose end plays the reach
 * sound and fires TargetReachedAction. When the total exceeds maxObjects, each object stands for
 * more than one unit, so the counts still add up to TotalCount.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Midavel.GameTemplate
{
    public class FlyingObjectSpawnerData
    {
        public int TotalCount;
        public Action<FlyingObjectData> ObjectSpawnedAction;
        public Action<FlyingObjectData> TargetReachedAction;
        public float MinSoundInterval = 0.05f;
        public float MaxObjectDelay = 0.5f;
    }

    public struct FlyingObjectData
    {
        public GameObject GameObject;

        /// <summary>
        /// The currect iteration.
        /// </summary>
        public int CurrentCount;

        /// <summary>
        /// Actual count to increment in each iteration.
        /// </summary>
        public int Increment;

        /// <summary>
        /// Progress from range [0, 1] of objects spawned.
        /// </summary>
        public float Progress;

        /// <summary>
        /// True for the last object, whose CurrentCount is forced to TotalCount, which makes
        /// Progress exactly 1.
        /// </summary>
        public bool IsLastObject => Mathf.Approximately(Progress, 1.0f);
    }

    public class FlyingObjectSpawner : MonoBehaviour
    {
        [SerializeField] private Transform origin;
        [SerializeField] private Transform target;
        [ShowIf("matchSizes", true)]
        [SerializeField] private AnimationCurve sizeMatchCurve;
        [SerializeField] private GameObject objectPrefab;
        [SerializeField] private AnimationCurve spawnRateCurve;

        [SerializeField, ConstStringPicker(typeof(AnimationLibrary))]
        private string animationPath;

        [SerializeField, ConstStringPicker(typeof(SoundNames.Sounds))]
        private string spawnSound;

        [SerializeField, ConstStringPicker(typeof(SoundNames.Sounds))]
        private string reachTargetSound;

        [SerializeField] private float time = 2.0f;
        [SerializeField] private bool matchSizes = true;
        [SerializeField] private int maxObjects = 200;

        private int flyingObjectCount = 0;

        public void SetMaxObjects(int maxObjects)
        {
            this.maxObjects = maxObjects;
        }

        public void SetOrigin(Transform origin)
        {
            this.origin = origin;
        }

        /// <summary>
        /// Launch the animations and change labels while spawning and animating the flying objects
        /// </summary>
        /// <param name="data"></param>
        public Coroutine SpawnFlyingObjects(FlyingObjectSpawnerData data)
        {
            flyingObjectCount = 0;
            // The returned Coroutine finishes once the last object has been spawned, not when the
            // objects reach the target. Arrivals are reported only through TargetReachedAction.
            return StartCoroutine(ObjectSpawning(data));
        }

        /// <summary>
        /// Spawns a single flying object and initializes it as well as invoke callbacks.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="currentCount"></param>
        /// <param name="pitchIncrease"></param>
        private void SpawnObject(FlyingObjectSpawnerData data, int currentCount, float pitchIncrease, bool playSound,
            int increment, bool lastObject = false)
        {
            // Forcing the last count to TotalCount absorbs float rounding in the extra-value
            // accumulation, so the final object always reports the full total.
            if (lastObject)
            {
                currentCount = data.TotalCount;
            }

            if (playSound && !string.IsNullOrEmpty(spawnSound))
            {
                SoundManager.Instance.PlaySound(spawnSound);
            }

            var gameObject = GameObject.Instantiate(objectPrefab, origin.position, origin.rotation, transform);
            gameObject.name = "Flying Object " + currentCount + "(" + increment + ")";

            // Size matching needs RectTransforms on both the origin and the spawned prefab, and an
            // origin that is a plain Transform throws. The spawned sizeDelta is reduced by
            // whatever GetSizeMatchDelta returns for the origin.
            if (matchSizes)
            {
                switch (origin)
                {
                    case RectTransform originRt:
                        var spawnedRt = gameObject.GetComponent<RectTransform>();
                        var originSizeDelta = spawnedRt.GetSizeMatchDelta(originRt);
                        spawnedRt.sizeDelta = spawnedRt.sizeDelta - originSizeDelta;
                        break;
                    default:
                        throw new Exception("Size matching of Transforms not supported yet.");
                }
            }

            // Create new Animatable temp animation
            var animatable = gameObject.GetComponent<Animatable>() ?? gameObject.AddComponent<Animatable>();

            // The struct is built before the callbacks and captured by the arrival lambda, so both
            // callbacks see the same values. Example: a TotalCount of 5 with no cap gives
            // CurrentCount 1 to 5 and Progress 0.2, 0.4 and so on up to 1.0.
            FlyingObjectData objectData = new FlyingObjectData()
            {
                GameObject = gameObject,
                CurrentCount = currentCount,
                Increment = increment,
                Progress = currentCount / (float)data.TotalCount
            };

            var anim = new AnimateTo(target.position, animatable, animationPath)
            {
                callback = () =>
                {
                    if (playSound && !string.IsNullOrEmpty(reachTargetSound))
                    {
                        // Each spawn that plays its sound raises pitchIncrease by 0.01. The object
                        // spawned after 30 such spawns therefore plays its reach sound at pitch
                        // 1.3.
                        SoundManager.Instance.PlaySound(reachTargetSound, 1.0f + pitchIncrease);
                    }

                    data.TargetReachedAction?.Invoke(objectData);
                },
            };

            if (matchSizes)
            {
                switch(target)
                {
                    case RectTransform rt:
                        var targetSizeDelta = gameObject.GetComponent<RectTransform>().GetSizeMatchDelta(rt);
                        var objRt = gameObject.GetComponent<RectTransform>();
                        var startSizeDelta = objRt.sizeDelta;
                        var finalSizeDelta = objRt.sizeDelta - targetSizeDelta;

                        // The size tween runs alongside the movement for the animation's total
                        // time, shaped by sizeMatchCurve. It checks objRt because the object may
                        // be destroyed before the tween ends.
                        Tween.LerpFloat((t) =>
                        {
                            if (objRt != null)
                            {
                                objRt.sizeDelta = Vector2.Lerp(startSizeDelta, finalSizeDelta, t);
                            }
                        }, 0.0f, 1.0f, anim.GetTotalTime(), sizeMatchCurve);
                        break;
                    default:
                        throw new Exception("Size matching of Transforms not supported yet.");
                }
            }

            // Fired before the animation starts, so listeners receive the new object before it
            // moves.
            data.ObjectSpawnedAction?.Invoke(objectData);

            anim.Play(this);
        }

        #region Spawning Control Flow

        private IEnumerator ObjectSpawning(FlyingObjectSpawnerData data)
        {
            float totalLag = 0.0f;
            float soundIntervalMin = data.MinSoundInterval;
            float maxObjectDelay = data.MaxObjectDelay;
            float pitchIncrease = 0.0f;
            int objCount = data.TotalCount;
            int currentCount = 0;
            float extraValue = 0;
            float extraValueStep = 0;

            // To handle big numbers, we need to cap the number of objects spawned.
            if (objCount > maxObjects)
            {
                var diff = objCount - maxObjects;
                objCount = maxObjects;
                float extraPerObject = (float)diff / objCount;
                extraValueStep = extraPerObject;
            }

            float[] delayWeights = new float[objCount];
            float[] delays = new float[objCount];
            for (int i = 0; i < objCount; i++)
            {
                // The curve is sampled at i/objCount, from 0 up to just below 1, so its shape sets
                // the relative gap after each object.
                float t = (float)i / objCount;
                delayWeights[i] = spawnRateCurve.Evaluate(t);
            }

            var delayWeightSum = delayWeights.Sum();
            for (int i = 0; i < objCount; i++)
            {
                // Each weight's share of the sum scales time, and the result is capped at
                // MaxObjectDelay, 0.5 s by default. Example: time 2 and a flat curve over 10
                // objects give 0.2 s each. Over 2 objects, each 1 s share is clamped to 0.5, so the
                // run takes only 1 s.
                var delayTime = (delayWeights[i] / delayWeightSum) * time;
                delays[i] = Mathf.Clamp(delayTime, 0.0f, maxObjectDelay);
            }

            float totalSleepTime = 0.0f;
            float timeSinceSound = soundIntervalMin;

            for (int i = 0; i < objCount; i++)
            {
                extraValue += extraValueStep;

                // timeSinceSound starts at the interval so that the first object plays its sound,
                // and it then grows by each delay. With 0.02 s delays, sounds play on objects 0,
                // 3, 6 and so on.
                var playSound = timeSinceSound >= soundIntervalMin;
                int increment = 1;

                if (extraValue >= 1)
                {
                    int wholeExtra = (int)extraValue;
                    increment += wholeExtra;
                    extraValue -= wholeExtra;
                }

                bool lastObject = false;

                if (i == objCount - 1)
                {
                    lastObject = true;
                }

                currentCount += increment;

                SpawnObject(data, currentCount, pitchIncrease, playSound, increment, lastObject);

                if (playSound)
                {
                    pitchIncrease += 0.01f;
                    timeSinceSound = 0.0f;
                }

                var delay = delays[i];
                timeSinceSound += delay;
                // totalSleepTime carries how far the last realtime wait overran its delay, and
                // that amount is taken off the next wait. If the carry covers the whole delay, the
                // next object spawns in the same frame and the carry shrinks. Example: a 0.01 s
                // wait that resumes after 0.016 s leaves 0.006. A following 0.004 s delay is then
                // skipped, and 0.002 remains.
                if (delay - totalSleepTime > 0)
                {
                    var sleepStartTime = Time.realtimeSinceStartup;
                    yield return new WaitForSecondsRealtime(delay - totalSleepTime);
                    totalSleepTime = Time.realtimeSinceStartup - sleepStartTime - delay;
                    totalLag += totalSleepTime;
                }
                else
                {
                    totalSleepTime -= delay;
                }
            }
        }

        #endregion
    }
}
