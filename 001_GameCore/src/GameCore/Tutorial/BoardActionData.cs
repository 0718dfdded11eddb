using System;

namespace GameCore.Tutorial
{
    // The cells a tutorial step accepts a tap on: the box xMin..xMax, yMin..yMax, or the cell tapped in the step before.
    [Serializable]
    public class BoardActionData
    {
        public bool useLatestBoardInput;
        public int xMin;
        public int xMax;
        public int yMin;
        public int yMax;
    }
}
