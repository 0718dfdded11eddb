/*
 * What a tile or cell value is, by the numbers TileType shares with the rules engine: basic colours
 * 1-6, power pieces 7-15 (rockets, bomb, acorns), tiles that fall 0-20 (as the engine lets them),
 * the 2x2 giants, and the random cell 666 of the level files.
 */
using System.Collections.Generic;
using static GameCore.BlastEngine;
using UnityEngine;

namespace GameCore
{
    public static class PieceHelper
    {
        public static readonly Dictionary<TileType, Color> TileTypeToColor = new Dictionary<TileType, Color>
        {
            { TileType.color_0, Color.red },
            { TileType.color_1, Color.yellow },
            { TileType.color_2, Color.green },
            { TileType.color_3, Color.blue },
            { TileType.color_4, Color.magenta },
            { TileType.color_5, Color.cyan },
        };

        public static bool IsBasic(int type)
        {
            return type >= (int)TileType.color_0 && type <= (int)TileType.color_5;
        }

        public static bool IsPowerPiece(int type)
        {
            return type >= (int)TileType.rocket_horizontal && type <= (int)TileType.acorn_color_5;
        }

        public static bool IsFallingTile(TileType type)
        {
            return type <= TileType.giant_poop_DR;
        }

        public static bool IsBubbleMorph(EventOut ev)
        {
            return ev.prev_cell_overlay > 0 && ev.cell_overlay == 0;
        }

        public static bool IsGiant(int type)
        {
            return (type >= (int)TileType.giant_poop_UL && type <= (int)TileType.giant_poop_DR)
                || (type >= (int)TileType.giant_donut_UL_density_0 && type <= (int)TileType.giant_donut_DR_density_2);
        }

        public static bool IsLeftSideGiantPoop(int type)
        {
            return type == (int)TileType.giant_poop_UL || type == (int)TileType.giant_poop_DL;
        }

        public static bool IsRightSideGiantPoop(int type)
        {
            return type == (int)TileType.giant_poop_UR || type == (int)TileType.giant_poop_DR;
        }

        public static bool HasSpecialSpriteOrder(TileType type)
        {
            return IsPowerPiece((int)type);
        }

        public static bool IsRandom(PieceData data)
        {
            return data.cell == 666;
        }
    }
}
