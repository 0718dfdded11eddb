/*
 * Fires up to six rockets for a bomb-rocket combination. For each offset from -1 to 1, it takes
 * the cell that many rows away (stepping by level width) and the cell that many columns away. It
 * collects the destroyed events that each EngineUtility predicate matches for that cell, and
 * spawns a horizontal or vertical rocket only where the match list is non-empty. The sound plays
 * once, then one RemoveArrow per rocket runs inside a ReactionCollection whose coroutine this one
 * waits on.
 */
using System.Collections;
using System.Collections.Generic;
using static GameCore.BlastEngine;

namespace GameCore
{
    public class RemoveBombRocket : Reaction
    {
        public BlastEventCollection destroyeds = new BlastEventCollection();

        public int centerIdx;

        public override IEnumerator DoExecute(IBoardView boardView)
        {
            List<List<EventOut>> lists = new List<List<EventOut>>();
            List<CollectedTile> arrows = new List<CollectedTile>();
            // With width 9 and centerIdx 40, idxHor takes 31, 40 and 49, and idxVer takes 39, 40
            // and 41.
            for (int i = -1; i <= 1; i++)
            {
                int idxHor = centerIdx + i * boardView.Board.level.width;
                int idxVer = centerIdx + i;
                List<EventOut> horizontalEvents = destroyeds.eventsOut.FindAll((EventOut x) => EngineUtility.IndexIsInSameXCoordinate(idxHor, (int)x.idx, boardView.Board.level.width));
                List<EventOut> verticalEvents = destroyeds.eventsOut.FindAll((EventOut x) => EngineUtility.IndexIsInSameYCoordinate(idxVer, (int)x.idx, boardView.Board.level.width));
                // lists and arrows are appended together, so index j in one pairs with index j in
                // the other when the reactions are built below.
                if (horizontalEvents.Count > 0)
                {
                    CollectedTile arrowHor = boardView.PieceFactory.GetCollectedTile((int)TileType.rocket_horizontal);
                    // The rocket tile and its cover go under separate board parents, entries 1 and
                    // 2.
                    arrowHor.tile.transform.SetParent(boardView.Board.parents[1]);
                    arrowHor.tileCover.transform.SetParent(boardView.Board.parents[2]);
                    arrowHor.Position = EngineUtility.IndexToPosition(idxHor, boardView.Board.level.width);
                    lists.Add(horizontalEvents);
                    arrows.Add(arrowHor);
                }
                if (verticalEvents.Count > 0)
                {
                    CollectedTile arrowVer = boardView.PieceFactory.GetCollectedTile((int)TileType.rocket_vertical);
                    arrowVer.tile.transform.SetParent(boardView.Board.parents[1]);
                    arrowVer.tileCover.transform.SetParent(boardView.Board.parents[2]);
                    arrowVer.Position = EngineUtility.IndexToPosition(idxVer, boardView.Board.level.width);
                    lists.Add(verticalEvents);
                    arrows.Add(arrowVer);
                }
            }
            BoardSounds.Play("bombRocket_01");
            ReactionCollection reactionCollection = new ReactionCollection();
            for (int j = 0; j < lists.Count; j++)
            {
                reactionCollection.Add(new RemoveArrow
                {
                    destroyedEvents = lists[j],
                    arrow = arrows[j]
                });
            }
            yield return reactionCollection.DoExecute(boardView);
        }
    }
}
