using System;

namespace GameCore.Tutorial
{
    // The text a tutorial step shows.
    [Serializable]
    public class TextData
    {
    }
}
