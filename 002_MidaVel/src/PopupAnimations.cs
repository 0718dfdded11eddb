/*
 * Adds inspector-assigned clips to the Animation component under their type names, which Popup
 * plays them by; when this component is present, Popup skips the mediator's clips.
 */
using System;
using MidaVel.PopupMediator;
using UnityEngine;

public class PopupAnimations : MonoBehaviour {

    [Serializable]
    public class PopupAnimationGroupEntry {
        public PopupAnimationType Type;
		public AnimationClip Clip;
	}

	[SerializeField]
	PopupAnimationGroupEntry[] popupAnimations;

	void Awake ()
	{
		var anim = GetComponent<Animation> ();
		if (anim != null) {
			foreach (var clip in popupAnimations) {
                anim.AddClip (clip.Clip, clip.Type.ToString());
			}
		}
	}
}
