/*
 * A level goal. RemoveElements asks for size pieces of the Element kind, as the level file gives
 * it; the other kinds ask for every piece of that kind the level starts with on its grid.
 * TryUpdate counts a move's part: a piece of the Element kind that the move turned into something
 * else counts for RemoveElements.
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

    // Kinds of RemoveAllFromBoard goals whose pieces come in several colours.
    public static class RemoveFromBoardElements
    {
        public const int ghost_colorized = (int)TileType.ghost_color_0;
        public const int box_colorized = (int)TileType.box_color;
    }

    [Serializable]
    public struct Objective
    {
        public ObjectiveType type;
        public int Element;
        public int size;
        public int achieved;
        public bool completed;
        public int removeFromBoardElements;

        public TileType RemoveElementsType => (TileType)Element;

        public bool TryUpdate(BlastEngine.EventData eventData, BoardData board, out int count)
        {
            count = 0;
            if (completed)
            {
                return false;
            }
            int element = Element;
            if (type == ObjectiveType.RemoveElements)
            {
                count = eventData.rawEvents.Count(e => e.type == (uint)EventOutType.morph && e.prev_tile_type == element && e.tile_type != element);
            }
            count = Math.Min(count, size - achieved);
            achieved += count;
            completed = achieved >= size;
            return count > 0;
        }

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
