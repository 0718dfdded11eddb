using System;

namespace GameCore.Tutorial
{
    // Where a tutorial step points: the booster button it points at.
    [Serializable]
    public class PointerData
    {
        public int boosterIndex;
    }
}
