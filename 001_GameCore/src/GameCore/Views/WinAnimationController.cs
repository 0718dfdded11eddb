/*
 * Plays the level-complete celebration when Show Win Screen is received. It shows the canvas,
 * starts three character animators one after another with fireworks, then announces Show Win
 * Screen Done and hides everything again.
 */
using UnityEngine;
using System.Collections;
using MidaVel.Plugin.Backend;
using GameCore.Views;

namespace GameCore.Views
{
    /// <summary>
    /// Trigger name shared by all three character animators.
    /// </summary>
    public class AnimationTriggers
    {
        public const string LEVEL_COMPLETE = "levelComplete";
    }

    public class WinAnimationController : MonoBehaviour
    {
        [SerializeField]
        private float duration = 3f;
        [SerializeField]
        private GameObject canvas;

        [SerializeField]
        private Animator constructionWorkerAnim;
        [SerializeField]
        private Animator magicianAnim;
        [SerializeField]
        private Animator ninjaAnim;

        [SerializeField]
        private float jumpADelay = 0.1f;
        [SerializeField]
        private float jumpBDelay = 0.05f;

        [SerializeField]
        private ParticleSystem fireworks; 

        /// <summary>
        /// Characters start hidden so they appear only when their trigger fires.
        /// </summary>
        void OnEnable()
        {
            Notifications.Instance.Register("Show Win Screen", TriggerAnimations);

            constructionWorkerAnim.gameObject.SetActive(false);
            magicianAnim.gameObject.SetActive(false);
            ninjaAnim.gameObject.SetActive(false);
        }

        void OnDisable() 
        {
            Notifications.Instance.Unregister("Show Win Screen", TriggerAnimations);
        }

        /// <summary>
        /// StopAllCoroutines lets a repeated trigger restart the sequence from the first character
        /// instead of running two sequences at once.
        /// </summary>
        private void TriggerAnimations(object payload)
        {
            canvas.gameObject.SetActive(true);
            StopAllCoroutines();
            StartCoroutine(OnAnimationPlaying());
        }

        /// <summary>
        /// With default delays the characters start at 0, 0.1 and 0.15 seconds. Done is dispatched
        /// about 3.15 seconds after the start, before the objects are hidden.
        /// </summary>
        IEnumerator OnAnimationPlaying()
        {
            constructionWorkerAnim.gameObject.SetActive(true);
            constructionWorkerAnim.SetTrigger(AnimationTriggers.LEVEL_COMPLETE);
            yield return new WaitForSeconds(jumpADelay);

            fireworks.Play();

            magicianAnim.gameObject.SetActive(true);
            magicianAnim.SetTrigger(AnimationTriggers.LEVEL_COMPLETE);
            
            yield return new WaitForSeconds(jumpBDelay);

            ninjaAnim.gameObject.SetActive(true);
            ninjaAnim.SetTrigger(AnimationTriggers.LEVEL_COMPLETE);

            yield return new WaitForSeconds(duration);

            Notifications.Instance.Dispatch("Show Win Screen Done", null);
            constructionWorkerAnim.gameObject.SetActive(false);
            magicianAnim.gameObject.SetActive(false);
            ninjaAnim.gameObject.SetActive(false);
            canvas.gameObject.SetActive(false);
        }

        /// <summary>
        /// Pressing A runs the same sequence as the notification.
        /// </summary>
        private void Update()
        {           
            if (Input.GetKeyDown(KeyCode.A))
            {
                TriggerAnimations(null);
            }
        }
    }
}
