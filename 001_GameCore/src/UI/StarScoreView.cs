/*
 * Drives a level score bar with star markers. A "new starszz" notification carrying StarData
 * stores the star goal scores and places each star view along the bar by its score over the last
 * goal. "score updated with new value" notifications mark met goals and animate the fill toward
 * the new score. Setup must run before any score arrives, because ScoreUpdated reads starScores.
 * starViews needs at least as many entries as there are scores.
 */
using System.Collections;
using System.Linq;
using GameCore;
using MidaVel.Plugin.Backend;
using UnityEngine;

namespace UI
{
    public class StarScoreView : MonoBehaviour
    {
        public float animationDuration = 0.4f;

        /// <summary>
        /// The fill never shrinks below this size; START_POS is half of it, matching the position
        /// rule in ScoreUpdated.
        /// </summary>
        public static Vector2 START_SIZE = new Vector2(42, 47);
        public static Vector2 START_POS = START_SIZE / 2f;

        public RectTransform BarFill;
        public SingleStarView[] starViews;
        public RectTransform BarTransform;
        public int[] starScores;
        public int score;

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

        void Setup(object payload)
        {
            if (payload is StarData)
            {
                this.starScores = (payload as StarData).scores;

                for (int i = 0; i < starScores.Length; i++)
                {
                    float barWidth = BarTransform.rect.width;
                    // Positions are fractions of the last score, clamped to 0..1. Example: scores
                    // {1000, 2500, 5000} on a 300-wide bar place the stars 60, 150 and 300 right
                    // of the bar's position.
                    float newPosX = Mathf.Clamp((float)starScores[i] / starScores.Last(), 0f, 1f) * barWidth;
                    Vector3 newPos = new Vector3(BarTransform.position.x + newPosX, BarTransform.position.y);
                    starViews[i].Reset(newPos);
                }
            }
        }

        void ScoreUpdated(object payload)
        {
            if (payload is int)
            {
                this.score = (int)payload;

                for (int i = 0; i < starScores.Length; i++)
                {
                    // Strictly greater: a score equal to a goal does not meet it yet. MetGoal is
                    // called again on every later update for goals already met.
                    if (this.score > starScores[i])
                    {
                        starViews[i].MetGoal();
                    }
                }

                // Width is the clamped fraction of the last goal times the parent's width, but at
                // least 42, and x is half the width. Example: on a 300-wide parent, a score of
                // 2500 of 5000 gives size 150 and x 75; a score of 100 gives 42 and 21.
                float amount = Mathf.Clamp01((float)this.score / starScores.Last());
                float size = Mathf.Max((BarFill.parent as RectTransform).rect.width * amount, START_SIZE.x);
                float newX = Mathf.Max(size / 2f, START_POS.x);

                // Stops any running fill so the new animation starts from the current, partly
                // animated size and position.
                this.StopAllCoroutines();
                this.StartCoroutine(AnimateFillBar(new Vector2(size, BarFill.sizeDelta.y), new Vector2(newX, BarFill.anchoredPosition.y), animationDuration));
            }
        }

        /// <summary>
        /// Lerps position and size from their values at the start, once per frame end. The final
        /// assignments set the exact targets, and they also cover a zero duration, where the loop
        /// never runs.
        /// </summary>
        IEnumerator AnimateFillBar(Vector2 newSize, Vector2 newPos, float duration)
        {
            var startPos = BarFill.anchoredPosition;
            var startSize = BarFill.sizeDelta;

            float time = 0.0f;

            while (time < duration)
            {
                time += Time.deltaTime;
                BarFill.anchoredPosition = Vector2.Lerp(startPos, newPos, (time / duration));
                BarFill.sizeDelta = Vector2.Lerp(startSize, newSize, (time / duration));
                yield return new WaitForEndOfFrame();
            }

            BarFill.anchoredPosition = newPos;
            BarFill.sizeDelta = newSize;
        }
    }
}
