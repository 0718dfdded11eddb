/*
 * A level goal. RemoveElements asks for size pieces of the Element kind, as the level file gives
 * it; the other kinds ask for every piece of that kind the level starts with on its grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameCore
{
    public enum ObjectiveType
    {
        RemoveElements,
        RemoveAllFromBoard,
        RemoveBubbles,
        PopPopcorn,
        MoveToBottom
    }

    [Serializable]
    public struct Objective
    {
        public ObjectiveType type;
        public int Element;
        public int size;
        public int achieved;
        public bool completed;

        public int CountInitialObjectiveSize(List<List<PieceData>> grid)
        {
            if (type == ObjectiveType.RemoveElements)
            {
                return size;
            }
            int element = Element;
            return grid.SelectMany(row => row).Count(p => p.tile == element || p.tileCover == element || p.cellOverlay == element);
        }
    }
}
