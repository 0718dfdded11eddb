/*
 * What the reactions animate: the board's pieces, the animation settings, the factory for new
 * tiles, the board's top left corner in its own space and the undo snapshots.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameCore
{
    public interface IBoardView
    {
        BoardData Board { get; }
        BoardAnimationData AnimationData { get; }
        IPieceFactory PieceFactory { get; }
        Vector3 BoardTopLeftPosition { get; }
        Stack<uint[,]> savedBoardData { get; }
    }
}
