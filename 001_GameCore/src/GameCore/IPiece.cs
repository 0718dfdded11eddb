/*
 * One layer of one board cell: its engine value, its board-local position (x, -y) and its layer.
 */
using UnityEngine;

namespace GameCore
{
    public interface IPiece
    {
        int Type { get; set; }
        Vector2 Pos { get; set; }
        PieceType Layer { get; set; }
    }
}
