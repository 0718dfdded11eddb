/*
 * Shows the chapter unlocked popup after a chapter change has been announced, and holds the event
 * sequence until that popup closes. HasChangedChapter stores the payload, Execute opens the popup
 * and waits, and OnClosedPopup releases the wait when a popup with that name is closed.
 */
using System.Collections;
using UnityEngine;

using MidaVel.Plugin.Backend;
using MidaVel.PopupMediator;

using Logic.Events;

namespace GameCore.Views.Events
{
    public class NewChapterUIEvent: UIEvent
    {
        public bool enteredNewChapter = false;
        /// <summary>
        /// Static, so the seen flag and the last chapter are shared by all instances;
        /// lastSeenChapter starts at 0.
        /// </summary>
        static bool seenNewChapter = false;
        static int lastSeenChapter;
        
        private NewChapterObject newChapterObject;

        void OnEnable()
        {
            Notifications.Instance.Register("ClosedPopup", OnClosedPopup);
            Notifications.Instance.Register("Has Changed Chapter", HasChangedChapter);
        }

        void OnDisable()
        {
            Notifications.Instance.Unregister("ClosedPopup", OnClosedPopup);
            Notifications.Instance.Unregister("Has Changed Chapter", HasChangedChapter);
        }

        void OnClosedPopup(System.Object payload)
        {
            if (payload is ClosePopupParameters &&
                ((ClosePopupParameters)payload).PopupName == "ChapterUnlockedPopup")
            {
                seenNewChapter = true;
            }
        }

        void HasChangedChapter(System.Object payload)
        {
            if (payload is NewChapterObject)
            {
                int _progress = BackendAdapter.Instance.GetPlayer().progress;
                // Only a new progress value is recorded, so repeated notifications for the same
                // progress are ignored.
                if (lastSeenChapter != _progress)
                {
                    var _nextChapterData = (NewChapterObject)payload;
                    enteredNewChapter = _nextChapterData.newChapter;
                    newChapterObject = _nextChapterData;
                    lastSeenChapter = _progress;
                }
            }
        }

        override public IEnumerator Execute()
        {
            if (enteredNewChapter)
            {
                PopupUtility.OpenPopup("ChapterUnlockedPopup", new ChapterUnlockedVO
                {
                    sprite = newChapterObject.image
                });
                enteredNewChapter = false;
                // Cleared before waiting, so a close from an earlier popup cannot end the wait at
                // once.
                seenNewChapter = false;

                yield return new WaitUntil(() => seenNewChapter);
            }
        }

        public struct NewChapterObject
        {
            public bool newChapter;
            public Sprite image;
        }
    }
}
