/*
 * Clears a cross-rocket by spawning a horizontal and a vertical rocket at centerIdx. The destroyed
 * events are split into two lists with EngineUtility's coordinate predicates. Each list is handed,
 * with one rocket, to a RemoveArrow, and both run through a ReactionCollection that this coroutine
 * waits on.
 */
using System.Collections;
using System.Collections.Generic;
using static GameCore.BlastEngine;

namespace GameCore
{
    public class RemoveCrossrocket : Reaction
    {
        public BlastEventCollection destroyeds = new BlastEventCollection();

        public int centerIdx;

        public override IEnumerator DoExecute(IBoardView boardView)
        {
            CollectedTile arrowHor = boardView.PieceFactory.GetCollectedTile((int)TileType.rocket_horizontal);
            CollectedTile arrowVer = boardView.PieceFactory.GetCollectedTile((int)TileType.rocket_vertical);
            arrowHor.tile.transform.SetParent(boardView.Board.parents[1]);
            arrowHor.tileCover.transform.SetParent(boardView.Board.parents[2]);
            arrowVer.tile.transform.SetParent(boardView.Board.parents[1]);
            arrowVer.tileCover.transform.SetParent(boardView.Board.parents[2]);
            arrowHor.Position = EngineUtility.IndexToPosition(centerIdx, boardView.Board.level.width);
            arrowVer.Position = EngineUtility.IndexToPosition(centerIdx, boardView.Board.level.width);
            // Events matched by IndexIsInSameYCoordinate go with the vertical rocket, and those
            // matched by IndexIsInSameXCoordinate go with the horizontal one. An event matching
            // both predicates appears in both lists. An empty list still gets its RemoveArrow and
            // rocket, unlike in the bomb-rocket reaction.
            List<EventOut> destoryedInXLine = destroyeds.eventsOut.FindAll((EventOut x) => EngineUtility.IndexIsInSameYCoordinate(centerIdx, (int)x.idx, boardView.Board.level.width));
            List<EventOut> destoryedInYLine = destroyeds.eventsOut.FindAll((EventOut x) => EngineUtility.IndexIsInSameXCoordinate(centerIdx, (int)x.idx, boardView.Board.level.width));
            ReactionCollection reactionCollection = new ReactionCollection();
            reactionCollection.Add(new RemoveArrow
            {
                destroyedEvents = destoryedInXLine,
                arrow = arrowVer
            });
            reactionCollection.Add(new RemoveArrow
            {
                destroyedEvents = destoryedInYLine,
                arrow = arrowHor
            });
            yield return reactionCollection.DoExecute(boardView);
        }
    }
}
