using System;
using UnityEngine;

namespace GameCore.Tutorial
{
    // The text box a tutorial step shows: its text (a localisation term, else shown as written), place and size.
    [Serializable]
    public class TextData
    {
        public string textId;
        public Vector2 textBoxPosition;
        public float textBoxWidth;
        public float textBoxHeight;
    }
}
