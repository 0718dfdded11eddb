/*
 * One cell of a level's grid: its cell, overlay, cover and tile values, as the rules engine reads them.
 */
using System;

namespace GameCore
{
    [Serializable]
    public class PieceData
    {
        public int cell;
        public int cellOverlay;
        public int tileCover;
        public int tile;
    }
}
