/*
 * Singleton that opens, stacks and closes popups in response to notifications. OpenPopup
 * dispatches OpenPopup, and its handler loads the prefab from Resources/Popups on first use and
 * caches the instance by name. It then covers the current top popup, sorts the new Canvas above
 * others on its layer, and runs PreShow and then Show. Closing removes the popup from the active
 * list and calls Hide. When its hide finishes, ClosedPopup uncovers the new top or, with nothing
 * open, opens the first queued payload.
 */
using System.Collections.Generic;
using System.Linq;
using System;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using MidaVel.Plugin.Backend;
using MidaVel.PopupMediator;

namespace MidaVel.PopupMediator
{
    public class PopupMediator
    {
        /// <summary>
        /// Ordered bottom to top; the last element is the popup that is uncovered and receiving
        /// actions.
        /// </summary>
        public IEnumerable<Popup> ActivePopups { get { return activePopups; } }

        /// <summary>
        /// Instantiated popups keyed by resource name; entries stay after closing, so reopening
        /// reuses the instance.
        /// </summary>
        private Dictionary<string, Popup> popupCache = new Dictionary<string, Popup>();

        /// <summary>
        /// Custom clips are named Prefix_Type and default clips are named by type; both caches are
        /// filled in Initialize.
        /// </summary>
        private Dictionary<string, AnimationClip> animationCache = new Dictionary<string, AnimationClip>();
        private Dictionary<string, AnimationClip> defaultAnimationCache = new Dictionary<string, AnimationClip>();
        private List<Popup> activePopups = new List<Popup>();
        /// <summary>
        /// Popup name to event type to handlers, filled by Register Event notifications.
        /// </summary>
        private Dictionary<string, Dictionary<PopupEventType, List<PopupEventDelegate>>> popupEventSubscriptions = new Dictionary<string, Dictionary<PopupEventType, List<PopupEventDelegate>>>();
        /// <summary>
        /// Open payloads waiting until no popup is active; one is opened per ClosedPopup.
        /// </summary>
        private List<object> queuedPopups = new List<object>();
        /// <summary>
        /// The last popup closed; a popup opened when no other is active is ordered just above it.
        /// </summary>
        private Popup closedPopup;

        private static PopupMediator instance;

        /// <summary>
        /// Lazily runs Initialize, which also loads both animation caches.
        /// </summary>
        public static PopupMediator Instance
        {
            get
            {
                if (instance == null)
                {
                    Initialize();
                }
                return instance;
            }
            private set
            {
                instance = value;
            }
        }

        /// <summary>
        /// Private, so Initialize creates the only instance; all notification handlers are
        /// registered here once.
        /// </summary>
        private PopupMediator()
        {
            Notifications.Instance.Register("OpenPopup",
                new NotificationCallback(OnOpenPopup));
            Notifications.Instance.Register("ClosePopup",
                new NotificationCallback(OnClosePopup));
            Notifications.Instance.Register("ClosedPopup",
                new NotificationCallback(OnClosedPopup));
            Notifications.Instance.Register("Register Event",
                new NotificationCallback(OnRegisterEvent));
            Notifications.Instance.Register("Unregister Event",
                new NotificationCallback(OnUnregisterEvent));

            SceneManager.activeSceneChanged += SceneManager_activeSceneChanged;
        }

        void OnUnregisterEvent(object payload)
        {
            if (payload is PopupEventData)
            {
                PopupEventData data = (PopupEventData)payload;
                // Removing under an unknown name or type logs an error and changes nothing.
                if (!popupEventSubscriptions.ContainsKey(data.popupName))
                {
                    Debug.LogError(string.Format("Failed to remove event as following event data has not been registered: {0} - {1}", data.popupName, data.type));
                    return;
                }

                if (!popupEventSubscriptions[data.popupName].ContainsKey(data.type))
                {
                    Debug.LogError(string.Format("Failed to remove event as following event data has not been registered: {0} - {1}", data.popupName, data.type));
                    return;
                }

                // Removes one occurrence of the delegate; the list and dictionaries stay even when
                // empty.
                popupEventSubscriptions[data.popupName][data.type].Remove(data.OnEvent);
            }
        }

        void OnRegisterEvent(object payload)
        {
            if (payload is PopupEventData)
            {
                PopupEventData data = (PopupEventData)payload;
                if (!popupEventSubscriptions.ContainsKey(data.popupName))
                {
                    // Nested containers are created on first use; the same delegate can be added
                    // more than once and then runs once per add.
                    popupEventSubscriptions[data.popupName] = new Dictionary<PopupEventType, List<PopupEventDelegate>>();
                }
                if (!popupEventSubscriptions[data.popupName].ContainsKey(data.type))
                {
                    popupEventSubscriptions[data.popupName][data.type] = new List<PopupEventDelegate>();
                }
                popupEventSubscriptions[data.popupName][data.type].Add(data.OnEvent);
            }
        }

        private void OnEvent(Popup popup, PopupEventType type)
        {
            // Keyed by the GameObject name, which LoadPopup sets to the resource name, not by
            // PopupName.
            if (popupEventSubscriptions.ContainsKey(popup.name) && popupEventSubscriptions[popup.name].ContainsKey(type))
            {
                foreach (PopupEventDelegate del in popupEventSubscriptions[popup.name][type])
                {
                    del(type, popup);
                }
            }
        }

        /// <summary>
        /// Repeated calls keep the existing instance but clear and reload both clip caches.
        /// </summary>
        public static void Initialize()
        {
            if(instance == null)
            {
                instance = new PopupMediator();
            }

            Application.lowMemory += OnLowMemory;
            instance.defaultAnimationCache.Clear();
            foreach(AnimationClip clip in Resources.LoadAll<AnimationClip>("Animations/Popups/Default").ToList())
            {
                // Clip names must be unique within each folder, because Dictionary.Add throws on a
                // repeated key.
                instance.defaultAnimationCache.Add(clip.name, clip);
            }
            instance.animationCache.Clear();
            foreach (AnimationClip clip in Resources.LoadAll<AnimationClip>("Animations/Popups/Custom").ToList())
            {
                instance.animationCache.Add(clip.name, clip);
            }
        }

        public static void OnLowMemory()
        {
            // Equal counts are taken to mean every cached popup is open, and the method returns
            // early.
            if(instance.activePopups.Count == instance.popupCache.Count)
            {
                return;
            }

            // ToArray snapshots the keys so entries can be removed inside the loop; open popups
            // are matched by GameObject name.
            foreach (string key in instance.popupCache.Keys.Where(p => !instance.activePopups.Any(ap => ap.name == p)).ToArray())
            {
                Debug.LogWarning(string.Format("Low Memory Registered: Removing {0} in {1}", key, SceneManager.GetActiveScene().name));
                GameObject.Destroy(instance.popupCache[key].gameObject);
                instance.popupCache.Remove(key);
            }

            // Frees assets that are no longer referenced once the popups are destroyed.
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// Only dispatches the notification and does not touch Instance, so the mediator must
        /// already exist for OnOpenPopup to handle it.
        /// </summary>
        public static void OpenPopup(string popupName, object popupViewObject = null, object parentFlow = null)
        {
            OpenPopupParameters openPopupParameters = new OpenPopupParameters { PopupName = popupName, ViewObject = popupViewObject, ParentFlow = parentFlow };
            Notifications.Instance.Dispatch("OpenPopup", openPopupParameters);
        }

        /// <summary>
        /// With getDefaultsFirst false, each custom clip whose prefix (the text before the first
        /// underscore) starts the popup's name is stored under the type after it. For example,
        /// Shop_InFromTop applies to ShopMain as InFromTop. A key without an underscore, or with an
        /// unknown type, throws.
        /// </summary>
        public static PopupAnimationGroup GetAnimations(Popup p, bool getDefaultsFirst)
        {
            PopupAnimationGroup group = new PopupAnimationGroup();

            if (!getDefaultsFirst)
            {
                foreach (KeyValuePair<string, AnimationClip> pair in Instance.animationCache)
                {
                    string keyName = pair.Key.Split('_')[0];
                    if (p.name.StartsWith(keyName))
                    {
                        string animType = pair.Key.Split('_')[1];
                        PopupAnimationType type = (PopupAnimationType)Enum.Parse(typeof(PopupAnimationType), animType);
                        group.animations[type] = pair.Value;
                    }
                }
            }

            // Only keys already in the group are visited; each null clip is replaced by the
            // default clip named after its type, which must exist in the default cache.
            foreach(PopupAnimationType type in group.animations.Keys.ToList())
            {
                if(group.animations[type] == null)
                {
                    group.animations[type] = Instance.defaultAnimationCache[type.ToString()];
                }
            }

            return group;
        }

        /// <summary>
        /// Popups destroyed with the old scene compare equal to null and are dropped from the
        /// cache; the active list is cleared without hiding anything.
        /// </summary>
        void SceneManager_activeSceneChanged(Scene previous, Scene next)
        {
            foreach (string key in popupCache.Keys.ToArray())
            {
                if (!popupCache[key])
                {
                    popupCache.Remove(key);
                }
            }
            activePopups.Clear();
        }

        void OnOpenPopup(object payload)
        {
            // The cast throws if the payload is not OpenPopupParameters.
            OpenPopupParameters parameters = (OpenPopupParameters) payload;
            if (!popupCache.ContainsKey(parameters.PopupName))
            {
                // A missing resource logs an error in LoadPopup and the open is abandoned.
                LoadPopup(parameters.PopupName);
                if (!popupCache.ContainsKey(parameters.PopupName))
                    return;
            }

            OpenPopup(popupCache[parameters.PopupName], parameters.ViewObject, parameters.ParentFlow);
        }

        public void LoadPopup(string popupName)
        {
            // Loads Resources/Popups/<name> and renames the instance to the plain name, dropping
            // Unity's clone suffix, so name lookups match the cache key.
            Popup prefabPopup = Resources.Load<Popup>("Popups/" + popupName);
            if (prefabPopup)
            {
                Popup popup = GameObject.Instantiate<Popup>(prefabPopup);
                popup.name = popupName;
                popupCache.Add(popupName, popup);
                // Starts hidden; OpenPopup enables the Canvas.
                popup.GetComponent<Canvas>().enabled = false;
            }
            else
            {
                Debug.LogError("Could not find the popup resource called " + popupName);
            }
        }

        private void OpenPopup(Popup popup, object viewObject, object parentFlow = null)
        {
            // The same instance cannot be opened twice; a second request only logs a warning.
            if (activePopups.Contains(popup))
            {
                Debug.LogWarning("The popup is already open and can only be open once. " + popup.GetType().Name);
                return;
            }

            // Drops entries destroyed elsewhere before reading the top.
            activePopups.RemoveAll(p => p == null);

            // The previous top stops taking input until this popup closes.
            if (activePopups.Any())
            {
                activePopups.Last().OnCovered();
            }
            activePopups.Add(popup);

            popup.transform.SetAsLastSibling();

            Canvas c = popup.GetComponent<Canvas>();
            c.enabled = true;
            c.worldCamera = Camera.main;

            if (activePopups.Count > 0)
            {
                popup.SortingLayer.Set(popup.gameObject);
                // If the layer's value is L and same-layer popups have orders L and L+1, this
                // popup gets L+2; alone on its layer it gets L itself.
                UISortingLayer layer = activePopups.Any(p => p != popup && p.SortingLayer == popup.SortingLayer) ? (UISortingLayer)(activePopups.Where(p => p != popup && p.SortingLayer == popup.SortingLayer).Max(p => p.SortingOrder) + 1) : popup.SortingLayer;
                c.sortingOrder = (int)layer;
            }
            
            // A popup opened alone right after a close goes one above the closed popup, whose
            // Canvas may still be visible while it animates out.
            if (closedPopup != null && activePopups.Count == 1)
            {
                c.sortingOrder = closedPopup.SortingOrder + 1;
            }

            popup.gameObject.SetActive(true);
            popup.ParentFlow = parentFlow;
            // PreShow runs before Show, so the popup can prepare before its Opening Popup dispatch
            // and animation.
            popup.PreShow(viewObject);
            popup.Show(viewObject);

            OnEvent(popup, PopupEventType.OnOpenPopup);
        }

        /// <summary>
        /// The popup leaves the active list before Hide, so it no longer counts as the top while it
        /// animates out.
        /// </summary>
        public static void ClosePopup(Popup popup)
        {
            if (Instance.activePopups.Contains(popup))
            {
                Popup p = Instance.activePopups.Find(candidate => candidate == popup);
                instance.closedPopup = p;
                Instance.activePopups.Remove(p);
                p.Hide();
            }
        }

        /// <summary>
        /// Closes the first active popup whose GameObject name matches; does nothing if none
        /// matches.
        /// </summary>
        public static void ClosePopup(string popupName)
        {
            if(Instance.activePopups.Any(p => p.name == popupName))
            {
                ClosePopup(Instance.activePopups.Find(p => p.name == popupName));
            }
        }

        /// <summary>
        /// The ClosePopup notification names no target and closes the topmost popup; the
        /// OnClosePopup event fires after Hide has started.
        /// </summary>
        void OnClosePopup(object payload)
        {
            if (activePopups.Any())
            {
                Popup last = activePopups.Last();
                ClosePopup(last);
                OnEvent(last, PopupEventType.OnClosePopup);
            }
        }

        /// <summary>
        /// Runs when a hide finishes; the popup now on top resumes input and action handling.
        /// </summary>
        private void OnClosedPopup(object payload)
        {
            if (activePopups.Any())
            {
                Popup p = activePopups.Last();
                p.OnUncovered();
                OnEvent(p, PopupEventType.OnClosedPopup);
            }
            else

            if(queuedPopups.Any())
            {
                    object payloadObject = queuedPopups.First();
                    OnOpenPopup(payloadObject);
                    // Only the first queued payload opens; the rest wait for later ClosedPopup
                    // notifications.
                    queuedPopups.Remove(payloadObject);
            }
        }

        /// <summary>
        /// Opens the payload at once when nothing is shown, otherwise queues it once; Contains
        /// compares struct contents, so equal parameters queue only once. The static instance field
        /// is read first, so the mediator must already exist.
        /// </summary>
        public static void QueuePopup(object payload)
        {
            if(instance.activePopups.Count > 0)
            {
                if(!instance.queuedPopups.Contains(payload))
                {
                    instance.queuedPopups.Add(payload);
                }
            }
            else
            {
                Instance.OnOpenPopup(payload);
            }
        }
    }
}
