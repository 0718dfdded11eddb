using System;
using UnityEngine;

namespace GameCore.Tutorial
{
    // The text box with a continue button that a Button step shows: its text, place and size; showObjectivesView leaves the objectives uncovered.
    [Serializable]
    public class ButtonData
    {
        public string buttonTextId;
        public Vector2 position;
        public float textBoxWidth;
        public float textBoxHeight;
        public bool showObjectivesView;
    }
}
