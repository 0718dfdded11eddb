/*
 * Forwards an ID-carrying call, such as an animation event, to the UnityEvent of the first
 * configured entry whose ID is exactly equal. IDs with no entry do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace GameTemplate
{
    public class AnimationEventListener : MonoBehaviour
    {
        [Serializable]
        public class AnimationEventData
        {
            public string ID;
            public UnityEvent UnityEvent;
        }

        [SerializeField] private List<AnimationEventData> animationEventData;

        public void AnimationEvent(string ID)
        {
            var animEvent = animationEventData.Find((e) => e.ID == ID);

            if (animEvent != null)
            {
                animEvent.UnityEvent.Invoke();
            }
        }
    }
}
