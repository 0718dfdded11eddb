/*
 * Defines the popup base component, along with the payload structs and notification ids used
 * around it. In Awake, a Popup fills availableActions from its child PopupButtons and PopupToggles
 * and sets up its animation clips; PopupMediator then drives it through PreShow, Show and Hide.
 * Show plays the in clip, or finishes at once. LateUpdate notices when the clip has ended and
 * calls OnShowComplete, which subscribes to Execute UI Action and enables raycasting. Hide
 * unsubscribes and plays the out clip, and OnHideComplete disables the Canvas and dispatches
 * ClosedPopup. While another popup is on top, OnCovered and OnUncovered toggle raycasting and that
 * subscription.
 */
using MidaVel.Plugin.Backend;
using MidaVel.UIActions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace MidaVel.PopupMediator
{
    /// <summary>
    /// Payload of the OpenPopup notification; ViewObject is handed to PreShow and Show, and
    /// ParentFlow is stored on the popup.
    /// </summary>
    public struct OpenPopupParameters
    {
        public string PopupName;
        public object ViewObject;
        public object ParentFlow;

        public override string ToString()
        {
            return PopupName;
        }
    }

    /// <summary>
    /// Payload of ClosedPopup, dispatched by OnHideComplete with the class name and the instance.
    /// </summary>
    public struct ClosePopupParameters
    {
        public string PopupName;
        public Popup Popup;

        public override string ToString()
        {
            return PopupName;
        }
    }

    /// <summary>
    /// Other classes here pass the same strings as literals, so editing a value here does not
    /// change those call sites.
    /// </summary>
    public class NotificationIds
    {
        public class Popups
        {
            public const string OpeningPopup = "Opening Popup";
            public const string ClosingPopup = "Closing Popup";
            public const string OpenPopup = "OpenPopup";
            public const string ClosePopup = "ClosePopup";
            public const string ClosedPopup = "ClosedPopup";
        }

        public class PopupEvents
        {
            public const string Add = "Register Event";
            public const string Remove = "Unregister Event";
        }

        public class UIActions{
            public const string AddUIAction = "Add UI Action";
            public const string RemoveUIAction = "Remove UI Action";
            public const string ExecuteUIAction = "Execute UI Action";
        }
    }

    public class DefaultUIActions{
        /// <summary>
        /// An action with this name and no handler in availableActions closes the popup in
        /// OnExecuteAction.
        /// </summary>
        public static UIAction CLOSE_ACTION = new UIAction
        {
            name = "CLOSE_POPUP",
            payload = null
        };
    }

    public class Popup : MonoBehaviour
    {
        /// <summary>
        /// Written to the Canvas sorting order on open; PopupMediator stacks popups that share a
        /// layer one above another.
        /// </summary>
        public UISortingLayer SortingLayer = UISortingLayer.Popup;
        /// <summary>
        /// Maps a uiAction id to its handler; Awake seeds every child button and toggle id with
        /// null, and components such as ClosePopupButton assign handlers.
        /// </summary>
        public Dictionary<string, Action<object>> availableActions = new Dictionary<string, Action<object>>();

        public bool animateIn = true;
        public bool animateOut = true;
        /// <summary>
        /// Passed to GetAnimations as getDefaultsFirst; when true, the custom clip lookup is
        /// skipped.
        /// </summary>
        public bool useDefaults = true;
        public object ParentFlow;

        public UnityEngine.Events.UnityEvent OnBeginShowEvent;
        public UnityEngine.Events.UnityEvent OnShowCompleteEvent;
        public UnityEngine.Events.UnityEvent OnBeginHideEvent;
        public UnityEngine.Events.UnityEvent OnHideCompleteEvent;
		protected Canvas canvas;

        /// <summary>
        /// Uses the runtime class name, not the GameObject name that PopupMediator keys its cache
        /// and events by.
        /// </summary>
        public string PopupName { get { return GetType().Name; } }

        /// <summary>
        /// True while the raycaster is enabled, that is, after show completes and before another
        /// popup covers it; false when there is no GraphicRaycaster.
        /// </summary>
        public bool IsUncovered
        {
            get
            {
                if (graphicRaycaster == null)
                {
                    graphicRaycaster = GetComponent<GraphicRaycaster>();
                }
                return graphicRaycaster != null && graphicRaycaster.enabled;
            }
        }

        /// <summary>
        /// Returns the Canvas order, or 0 without a Canvas; PopupMediator places a new popup one
        /// above the highest on the same layer.
        /// </summary>
        internal int SortingOrder
        {
            get
            {
                if (canvas == null)
                {
                    canvas = GetComponent<Canvas>();
                }

				if (canvas != null)
				{
					return canvas.sortingOrder;
				}
				else
				{
					return 0;
				}
            }
        }

        Animation anim;
        /// <summary>
        /// Set when a clip starts; LateUpdate polls these flags to run the matching completion step
        /// once the Animation stops.
        /// </summary>
        bool animatingIn;
        bool animatingOut;
        GraphicRaycaster graphicRaycaster;

        public virtual void Awake()
        {
            graphicRaycaster = GetComponent<GraphicRaycaster>();

            anim = GetComponent<Animation>();
            if (anim)
            {
                // Keeps the clip from starting on its own, so playback begins only from Show or
                // Hide.
                anim.playAutomatically = false;
                // A PopupAnimations component adds its own clips, so the mediator's clips are
                // added only when it is absent.
                if (!GetComponent<PopupAnimations>())
                {
                    var animations = PopupMediator.GetAnimations(this, useDefaults).animations;
                    foreach (var anim_pair in animations)
                    {
                        if (anim_pair.Value != null)
                        {
                            // Clips are named after their animation type, so Show and Hide can
                            // play them as InFromTop and OutToTop.
                            anim.AddClip(anim_pair.Value, anim_pair.Key.ToString());
                        }
                    }
                }
            }
            // Passing true includes inactive children, so buttons hidden at startup still get an
            // entry.
            var buttons = GetComponentsInChildren<PopupButton>(true);
            var toggles = GetComponentsInChildren<PopupToggle>(true);
            DetectButtonDuplicates(buttons, toggles);
            
            foreach (var button in buttons)
            {
                // A null entry marks the id as known; OnExecuteAction ignores names that have no
                // entry at all.
                availableActions[button.uiAction] = null;
            }

            foreach (var toggle in toggles)
            {
                availableActions[toggle.uiAction] = null;
            }
        }

        [ContextMenu("Find popup button duplicates")]
        public void DetectButtonDuplicates(PopupButton[] buttons, PopupToggle[] toggles)
        {
            EditorValidateButtons(buttons);
            EditorValidateToggles(toggles);
        }

        /// <summary>
        /// Conditional drops every call to this method outside the editor, so builds skip the
        /// check.
        /// </summary>
        [Conditional("UNITY_EDITOR")]
        void EditorValidateButtons(PopupButton[] buttons)
        {
            // Ids come from GetHashCode unless overridden, so repeats arise only from custom ids;
            // defined_by_code and CLOSE_POPUP are excluded from the check.
            var dupes = buttons
                .Where(b => b.uiAction != "defined_by_code" && b.uiAction != "CLOSE_POPUP")
                .GroupBy(x => x.uiAction)
                .Where((IGrouping<string, PopupButton> g) => g.Count() > 1)
                .ToDictionary(key => key.Key, val => val.ToList());

            foreach (var dupKeyValue in dupes)
            {
                var key = string.IsNullOrEmpty(dupKeyValue.Key) ? "<empty id>" : dupKeyValue.Key;
                foreach (var button in dupKeyValue.Value)
                {
                    UnityEngine.Debug.LogError("there was a duplicate button ui action key: " + key, button);
                }
            }
        }

        [Conditional("UNITY_EDITOR")]
        void EditorValidateToggles(PopupToggle[] toggles)
        {
            var dupes = toggles
                .Where(b => b.uiAction != "defined_by_code")
                .GroupBy(x => x.uiAction)
                .Where((IGrouping<string, PopupToggle> g) => g.Count() > 1)
                .ToDictionary(key => key.Key, val => val.ToList());

            foreach (var dupKeyValue in dupes)
            {
                var key = string.IsNullOrEmpty(dupKeyValue.Key) ? "<empty id>" : dupKeyValue.Key;
                foreach (var toggle in dupKeyValue.Value)
                {
                    UnityEngine.Debug.LogError("there was a duplicate button ui action key: " + key, toggle);
                }
            }
        }

        /// <summary>
        /// Unregistering here covers a popup that is destroyed while still subscribed.
        /// </summary>
        void OnDestroy()
        {
            Notifications.Instance.Unregister("Execute UI Action", ExecutePopUpAction);
        }

        /// <summary>
        /// Every shown, uncovered popup receives every Execute UI Action; payloads that are not a
        /// UIAction are ignored.
        /// </summary>
        protected void ExecutePopUpAction(object payload)
        {
            if (payload is MidaVel.UIActions.UIAction)
            {
                OnExecuteAction((MidaVel.UIActions.UIAction)payload);
            }
        }

        public virtual void OnExecuteAction(UIAction uiAction)
        {
            // Names with no entry in this popup's map are dropped, so actions from other popups'
            // buttons do nothing here.
            if (availableActions.Any(kvp => kvp.Key == uiAction.name))
            {
                var action = availableActions[uiAction.name];
                if (action != null)
                    action(uiAction.payload);
                else
                {
                    // An unhandled CLOSE_POPUP closes this popup; any other null entry does
                    // nothing.
                    if (uiAction.name == DefaultUIActions.CLOSE_ACTION.name)
                    {
                        OnCloseClick();
                    }
                }
            }

        }

        public virtual void PreShow(object viewObject)
        {
        }

        /// <summary>
        /// Dispatches Opening Popup first. With animateIn, it needs an Animation component with an
        /// InFromTop clip, which is sampled at time 0 so the popup starts from the clip's first
        /// pose.
        /// </summary>
        public virtual void Show(object viewObject){
            MidaVel.Plugin.Backend.Notifications.Instance.Dispatch("Opening Popup", this);
            if(animateIn){
                if (anim == null)
                    anim = GetComponent<Animation>();
                anim.GetClip(PopupAnimationType.InFromTop.ToString()).SampleAnimation(gameObject, 0);
                anim.Play(PopupAnimationType.InFromTop.ToString());
                animatingIn = true;
            }else{
                // Without animation the completion runs immediately, so OnShowCompleteEvent fires
                // before OnBeginShowEvent.
                OnShowComplete();
            }
            OnBeginShowEvent.Invoke();
        }

		protected virtual void OnShowComplete(){
			// Subscribing only after the in-animation means clicks are not handled while the popup
			// is animating in.
			Notifications.Instance.Register("Execute UI Action", ExecutePopUpAction);
            GetComponent<GraphicRaycaster>().enabled = true;
            OnShowCompleteEvent.Invoke();
		}

        public virtual void Hide()
        {
            MidaVel.Plugin.Backend.Notifications.Instance.Dispatch("Closing Popup", this);
            // Unsubscribing before the out-animation means the closing popup handles no further
            // actions.
            Notifications.Instance.Unregister("Execute UI Action", ExecutePopUpAction);
            if (animateOut)
            {
                // Requires the Animation component cached in Awake, with an OutToTop clip.
                anim.Play(PopupAnimationType.OutToTop.ToString());
                animatingOut = true;
            }else
            {
                OnHideComplete();
            }
            OnBeginHideEvent.Invoke();
        }

		protected virtual void OnHideComplete(){
			// The GameObject stays active and cached; only the Canvas is hidden, so the next
			// OpenPopup reuses it. ClosedPopup then makes the mediator uncover the next popup.
			GetComponent<Canvas>().enabled = false;
            MidaVel.Plugin.Backend.Notifications.Instance.Dispatch("ClosedPopup", new ClosePopupParameters { PopupName = GetType().Name, Popup = this });
            OnHideCompleteEvent.Invoke();
		}

        public virtual void OnCloseClick(){
            PopupMediator.ClosePopup(this);
        }

        /// <summary>
        /// Each flag fires its completion step once and is then cleared.
        /// </summary>
        public virtual void LateUpdate()
        {
            if (animatingIn && !anim.isPlaying)
            {
                animatingIn = false;
                OnShowComplete();
            }

            if (animatingOut && !anim.isPlaying)
            {
                animatingOut = false;
                OnHideComplete();
            }
        }

        /// <summary>
        /// Called by PopupMediator when another popup opens above this one; input and action
        /// handling stop until OnUncovered.
        /// </summary>
        public virtual void OnCovered()
        {
            graphicRaycaster.enabled = false;
            Notifications.Instance.Unregister("Execute UI Action", ExecutePopUpAction);
        }

        public virtual void OnUncovered()
        {
            graphicRaycaster.enabled = true;
            Notifications.Instance.Register("Execute UI Action", ExecutePopUpAction);
        }
    }

    /// <summary>
    /// Typed variant: it converts the view object to T for the typed PreShow and Show overloads.
    /// </summary>
    public class Popup<T> : Popup where T : struct
    {
        public T ViewObject { get; protected set; }

        public override void Show(object viewObject)
        {
            base.Show(viewObject);
            // base.Show runs first, so animation and events start before the typed Show sees the
            // data. A T is used as is and a string is parsed as JSON into T; anything else leaves
            // ViewObject unchanged, for example default(T) on the first show.
            if (viewObject is T)
            {
                ViewObject = (T)viewObject;
            }
            else if (viewObject is string)
            {
                ViewObject = Plugin.LitJson.JsonMapper.ToObject<T>(viewObject.ToString());
            }
            // ViewObject is typed T, so this call resolves to Show(T), not back to Show(object).
            Show(ViewObject);
        }

        public override void PreShow(object viewObject)
        {
            base.PreShow(viewObject);
            // Unlike Show, PreShow does not parse strings, so a JSON view object reaches
            // PreShow(T) as the previous or default value.
            if (viewObject is T)
            {
                ViewObject = (T)viewObject;
            }
            PreShow(ViewObject);
        }

        public virtual void Show(T viewObject)
        {
        }

        public virtual void PreShow(T viewObject)
        {
        }
    }
}
