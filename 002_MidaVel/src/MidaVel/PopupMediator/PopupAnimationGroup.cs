/*
 * Holds a popup's enter and exit animation clips keyed by direction. The constructor adds all four
 * keys with null values, so indexing by those keys doesn't throw before clips are assigned.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MidaVel.PopupMediator
{
    public class PopupAnimationGroup
    {
        public Dictionary<PopupAnimationType, AnimationClip> animations;

        public PopupAnimationGroup()
        {
            animations = new Dictionary<PopupAnimationType, AnimationClip>
            {
                {PopupAnimationType.InFromTop, null },
                {PopupAnimationType.InFromBottom, null },
                {PopupAnimationType.OutToTop, null },
                {PopupAnimationType.OutToBottom, null }
            };
        }
    }
}
