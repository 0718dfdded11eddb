/*
 * A level goal. RemoveElements asks for size pieces of the Element kind, as the level file gives it, and
 * counts each piece of that kind that a move turned into something else. The other kinds ask for every
 * piece of theirs that the level starts with on its grid, and count those no longer on the verification
 * board: RemoveAllFromBoard the Element kind (box_color any box, ghost_color_0 any coloured ghost,
 * mushroom any mushroom, a box or sleepy piece at any density, else that tile), RemoveBubbles the
 * bubbles, PopPopcorn the popcorn not yet popped, MoveToBottom the poop.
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
            else
            {
                var goal = this;
                count = size - achieved - Enumerable.Range(0, board.tiles.Count).Count(i => goal.Counts(board.tiles[i].Type, board.cellOverlays[i].Type));
            }
            count = Math.Max(0, Math.Min(count, size - achieved));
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
            var goal = this;
            return grid.SelectMany(row => row).Count(p => goal.Counts(p.tile, p.cellOverlay));
        }

        // Whether a cell holding this tile and overlay has a piece the goal asks for.
        bool Counts(int tile, int overlay)
        {
            switch (type)
            {
                case ObjectiveType.RemoveBubbles:
                    return overlay > 0;
                case ObjectiveType.PopPopcorn:
                    return tile == (int)TileType.popcorn;
                case ObjectiveType.MoveToBottom:
                    return tile == (int)TileType.poop;
            }
            switch ((TileType)Element)
            {
                case TileType.box_color:
                    return tile >= (int)TileType.box_color_0_density_0 && tile <= (int)TileType.box_color_X_density_2;
                case TileType.ghost_color_0:
                    return tile >= (int)TileType.ghost_color_0 && tile <= (int)TileType.ghost_color_5;
                case TileType.mushroom:
                    return tile >= (int)TileType.mushroom_color_0 && tile <= (int)TileType.mushroom;
            }
            return Kind(tile) == Kind(Element);
        }

        // A box of any density stands for its colour's density 0, a sleepy piece for sleepy_0.
        static int Kind(int tile)
        {
            const int box = (int)TileType.box_color_0_density_0;
            if (tile >= box && tile <= (int)TileType.box_color_X_density_2)
            {
                return tile - (tile - box) % 3;
            }
            return tile == (int)TileType.sleepy_1 ? (int)TileType.sleepy_0 : tile;
        }
    }
}
