/*
 * Applies pending tile changes to the board, then re-sorts its lists in that order, and finishes
 * after one frame.
 */
using System.Collections;
using System.Collections.Generic;
using static GameCore.BlastEngine;
using UnityEngine;

namespace GameCore
{
    public class SortBoard : Reaction
    {
        public override IEnumerator DoExecute(IBoardView boardView)
        {
            boardView.Board.HandleChangedTiles();
            boardView.Board.SortLists();
            yield return null;
        }
    }
}
