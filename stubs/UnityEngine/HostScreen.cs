// Not Unity API: the host's hands and eyes on the screen (touches, keys, button presses through the EventSystem, what is shown), and the per-frame work of the UI, input, video and localization stand-ins.
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;

namespace StandIn
{
    public static partial class Host
    {
        static readonly bool screenHooked = HookScreen();

        static bool HookScreen()
        {
            BeforeUpdate += () => { Input.NextFrame(); Canvas.FitAll(); };
            AfterLateUpdate += () => { VideoPlayer.TickAll(); LayoutRebuilder.RebuildAll(); };
            Resetting += () => { Input.Clear(); LocalizationManager.Clear(); };
            return true;
        }

        // Queues one frame's touches: the frames that follow see each queued set in turn in Input.touches.
        public static void InjectTouches(params Touch[] touches)
        {
            Input.queuedTouches.Enqueue(touches);
        }

        // A tap at a screen point: a touch that begins on the next frame and ends on the one after.
        public static void Touch(Vector2 screenPoint)
        {
            InjectTouches(new Touch { position = screenPoint, phase = TouchPhase.Began });
            InjectTouches(new Touch { position = screenPoint, phase = TouchPhase.Ended, deltaTime = Step });
        }

        // The key is down, and held, during the next frame.
        public static void PressKey(KeyCode key)
        {
            Input.queuedKeys.Enqueue(key);
        }

        // Presses the active, interactable button (or toggle) of that name, the topmost of that name, as a pointer does: the EventSystem raycasts at
        // its centre and the click goes to it through ExecuteEvents. As the stand-in lays nothing out, graphics of its own
        // canvas don't block it; a graphic on a canvas sorted above does. Returns null when pressed, else why not.
        public static string Press(string name)
        {
            var button = Object.FindObjectsOfType<Selectable>().Where(s => s.name == name && s is IPointerClickHandler && s.IsActive() && Canvas.Shows(s))
                .OrderByDescending(s => s.GetComponentInParent<Canvas>().sortingOrder).FirstOrDefault();
            if (button == null)
                return "No button '" + name + "' is shown";
            if (!button.interactable)
                return "'" + name + "' is not interactable";
            var system = EventSystem.current;
            if (system == null)
                return "There is no EventSystem";
            Canvas.FitAll();
            var rt = (RectTransform)button.transform;
            var data = new PointerEventData(system) { position = rt.TransformPoint(rt.rect.center) };
            var results = new List<RaycastResult>();
            system.RaycastAll(data, results);
            int i = results.FindIndex(r => ExecuteEvents.GetEventHandler<IPointerClickHandler>(r.gameObject) == button.gameObject);
            if (i < 0)
                return "Nothing of '" + name + "' is hit at its centre (no raycast target, or its canvas takes no input)";
            if (results[0].sortingOrder > results[i].sortingOrder)
                return "'" + name + "' is covered by '" + results[0].gameObject.name + "'";
            ExecuteEvents.Execute(button.gameObject, data, ExecuteEvents.pointerClickHandler);
            return null;
        }

        // The popups shown: objects whose enabled canvas holds a component of a class named Popup (or derived from one), topmost last.
        public static string[] OpenPopups()
        {
            return Object.FindObjectsOfType<Canvas>().Where(c => Canvas.Shows(c) && c.gameObject.components.Any(IsPopup))
                .OrderBy(c => c.sortingOrder).Select(c => c.name).ToArray();
        }

        // The shown buttons and toggles by name; "(off)" marks one that is not interactable.
        public static string[] Buttons()
        {
            return Object.FindObjectsOfType<Selectable>().Where(s => s is IPointerClickHandler && s.IsActive() && Canvas.Shows(s))
                .Select(s => s.interactable ? s.name : s.name + " (off)").ToArray();
        }

        // The shown texts that are not empty, as "name: text".
        public static string[] Texts()
        {
            return Object.FindObjectsOfType<TextMeshProUGUI>().Where(t => t.IsActive() && t.text != "" && Canvas.Shows(t))
                .Select(t => t.name + ": " + t.text).ToArray();
        }

        static bool IsPopup(Component c)
        {
            for (var t = c.GetType(); t != null; t = t.BaseType)
                if (t.Name == "Popup")
                    return true;
            return false;
        }
    }
}
