// Stands in for UnityEngine.EventSystems: UIBehaviour, the EventSystem's raycast over canvas graphics, event data and ExecuteEvents (submit and pointer click).
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnRectTransformDimensionsChange()
        {
        }

        protected virtual void OnBeforeTransformParentChanged()
        {
        }

        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();

        // The last enabled event system.
        public static EventSystem current { get { return systems.LastOrDefault(); } }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Unity's EventSystem.current gives the first enabled system instead, not the last one
            // added.
            systems.Add(this);
        }

        protected override void OnDisable()
        {
            systems.Remove(this);
            base.OnDisable();
        }

        // What every enabled raycaster hits at the event's position, topmost first.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (var r in FindObjectsOfType<BaseRaycaster>())
                if (r.IsActive())
                    r.Raycast(eventData, raycastResults);
            // Results are ordered only by sorting order and then depth; Unity's comparer also
            // weighs the raycaster's camera, the sorting layer and the hit distance.
            var sorted = raycastResults.OrderByDescending(r => r.sortingOrder).ThenByDescending(r => r.depth).ToList();
            raycastResults.Clear();
            raycastResults.AddRange(sorted);
        }
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public BaseRaycaster module;
        // Draw order within the canvas, and the canvas's sorting order.
        public int depth;
        public int sortingOrder;
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system passed in is dropped here, while Unity's BaseEventData keeps it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface ISubmitHandler : IEventSystemHandler
    {
        void OnSubmit(BaseEventData eventData);
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<ISubmitHandler> submitHandler { get; } = (h, e) => h.OnSubmit(e);
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, e) => h.OnPointerClick((PointerEventData)e);

        // Calls the function on each enabled handler of that kind on the target; an exception is logged.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            var handlers = Handlers<T>(target).ToArray();
            foreach (var h in handlers)
                try
                {
                    functor(h, eventData);
                }
                catch (Exception e)
                {
                    Host.Write(LogType.Exception, e);
                }
            return handlers.Length > 0;
        }

        // The target or its nearest parent that handles the event.
        internal static GameObject GetEventHandler<T>(GameObject target) where T : IEventSystemHandler
        {
            for (var t = target == null ? null : target.transform; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Any())
                    return t.gameObject;
            return null;
        }

        static IEnumerable<T> Handlers<T>(GameObject target)
        {
            return target == null || !target.activeInHierarchy ? new T[0]
                : target.components.Where(c => !(c is Behaviour b) || b.isActiveAndEnabled).OfType<T>();
        }
    }
}
