using System;

namespace GameCore.Tutorial
{
    // What a tutorial arrow points at: a cell of the board, a booster button or the objectives.
    public enum PointerDisplayTypes
    {
        board,
        booster,
        objectives
    }

    // Where a tutorial step points: the cell PointerX, PointerY (or the cell tapped in the step before), or the booster button it points at.
    [Serializable]
    public class PointerData
    {
        public PointerDisplayTypes pointerDisplay;
        public bool PointToPrevious;
        public int PointerX;
        public int PointerY;
        public int boosterIndex;
    }
}
