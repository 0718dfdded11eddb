/*
 * Makes the pieces of a board: the four layers of a cell (cell, tile, tile cover, cell overlay).
 * A factory of visible pieces also makes a tile with its cover that is not on the board yet.
 */
using System.Collections.Generic;

namespace GameCore
{
    public interface IPieceFactory
    {
        List<IPiece> GetPiece(PieceData data);

        CollectedTile GetCollectedTile(int type, int cover = 0) => null;
    }
}
