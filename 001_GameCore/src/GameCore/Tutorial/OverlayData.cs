using System;

namespace GameCore.Tutorial
{
    // What the overlay leaves uncovered: the step's own target, the cells xMin..xMax, yMin..yMax, or nothing changed.
    public enum OverlayType
    {
        UseInteractionDefaults,
        CustomValues,
        None
    }

    // The overlay a tutorial step shows over the board.
    [Serializable]
    public class OverlayData
    {
        public OverlayType overlayType;
        public int xMin;
        public int xMax;
        public int yMin;
        public int yMax;
    }
}
