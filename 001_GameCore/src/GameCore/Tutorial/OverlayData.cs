using System;

namespace GameCore.Tutorial
{
    // The overlay a tutorial step shows over the board.
    [Serializable]
    public class OverlayData
    {
    }
}
