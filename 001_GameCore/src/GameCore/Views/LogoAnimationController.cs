/*
 * Plays the logo intro when the "Show Logo Animation" notification arrives, and reports once,
 * through "Show Logo Animation Done", when the animator reaches the done state. The component
 * listens only while it is enabled.
 */
using System;
using UnityEngine;

using MidaVel.Plugin.Backend;
namespace GameCore.Views
{
	public class LogoAnimationController : MonoBehaviour
	{
		// hashed state names
		private static int playState = Animator.StringToHash ("Base Layer.emojiblast_logo");
		private static int hiddenState = Animator.StringToHash ("Base Layer.emojiblast_logo Hidden");
		private static int playStateDone = Animator.StringToHash ("Base Layer.emojiblast_logoDone");
		private bool ShowLogoAnimationDone;
		[SerializeField]
		protected Animator anim;

		public void OnEnable (){
			Notifications.Instance.Register ("Show Logo Animation", ShowLogo);
		}

		public void OnDisable (){
			Notifications.Instance.Unregister ("Show Logo Animation", ShowLogo);

		}

		void ShowLogo(System.Object payload){
			anim.SetTrigger ("trigger");
			SoundManager.Instance.PlaySound ("Emojilogo");
		}

		void Update ()
		{
			AnimatorStateInfo stateInfo = anim.GetCurrentAnimatorStateInfo (0);
            if (ShowLogoAnimationDone)
            {
                return;
            }
            // Fires only when the current state's hash matches the done state; the flag stops it
            // firing again on later frames.
            if (stateInfo.fullPathHash != playState && stateInfo.fullPathHash != hiddenState && stateInfo.fullPathHash == playStateDone) {
				ShowLogoAnimationDone = true;
				Notifications.Instance.Dispatch ("Show Logo Animation Done", null);
			}
		}
	}
}
