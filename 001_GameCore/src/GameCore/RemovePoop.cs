/*
 * Removes the tiles at the indices in `destroyInfo`. It plays a sound and dispatches the "Fly Poop
 * Objective" notification. Each tile and its cover then shrink linearly from 1 toward 0 over about
 * 1/7 s, after which every looked-up tile is passed to the board for removal.
 */
using System.Collections;
using System.Collections.Generic;
using static GameCore.BlastEngine;
using UnityEngine;
using MidaVel.Plugin.Backend;

namespace GameCore
{
    public class RemovePoop : Reaction
    {
        public MidFall destroyInfo = new MidFall();

        public override IEnumerator DoExecute(IBoardView boardView)
        {
            List<CollectedTile> tilesToRemove = new List<CollectedTile>();
            for (int i = 0; i < destroyInfo.indeces.Count; i++)
            {
                // The lookup can yield null for an index with no tile. The animation loop below
                // skips such entries.
                tilesToRemove.Add(boardView.Board.GetCollectedTileAtPosition1D(destroyInfo.indeces[i]));
            }

            BoardSounds.Play("poop_01");
            var t = 1f;
            
			Notifications.Instance.Dispatch ("Fly Poop Objective", null);

            while (t > 0)
            {
                for (int i = 0; i < tilesToRemove.Count; i++)
                {
                    if (tilesToRemove[i] != null)
                    {
                        // The scale equals t directly, with no easing curve; t drops by
                        // deltaTime×7 each frame.
                        tilesToRemove[i].tile.transform.localScale = Vector3.one * t;
                        tilesToRemove[i].tileCover.transform.localScale = Vector3.one * t;
                    }
                }
                t -= Time.deltaTime * 7;
                yield return null;
            }

            for (int i = 0; i < tilesToRemove.Count; i++)
            {
                boardView.Board.RemoveTileFromBoard(tilesToRemove[i]);
            }
        }

    }
}
