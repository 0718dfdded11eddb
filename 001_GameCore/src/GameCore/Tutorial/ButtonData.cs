using System;

namespace GameCore.Tutorial
{
    // The button a tutorial step shows.
    [Serializable]
    public class ButtonData
    {
    }
}
