/*
 * What a touch on the board does now (a tap, or the booster chosen), and what it did before the
 * last change.
 */
using static GameCore.BlastEngine;
using UnityEngine;

namespace GameCore
{
    public class GameInputType : MonoBehaviour
    {
        protected EventInType current = EventInType.tap;
        protected EventInType previous = EventInType.tap;

        public void Set(EventInType type)
        {
            previous = current;
            current = type;
        }

        public EventInType Get()
        {
            return current;
        }

        public EventInType GetPrevious()
        {
            return previous;
        }
    }
}
