/*
 * Animates several destroyed tiles merging into one power piece. DoExecute takes the first event
 * whose new type is a power piece as the spawn cell and drops it from destroyeds. It then splits
 * the rest: tiles that were basic are gathered into the spawn cell, shrunk and removed from the
 * board, and every other event gets its own MorphSingle. Cleared bubble overlays, including one on
 * the spawn cell, go to RemoveBubble. SpawnSpecialTile reads the spawnEvent field, so DoExecute
 * must set it before starting that coroutine.
 */
using static GameCore.BlastEngine;
using MidaVel.Plugin.Backend;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GameCore
{
    public class SpawnPowerup : Reaction
    {
        public BlastEventCollection destroyeds = new BlastEventCollection();
        /// <summary>
        /// Morph reactions for destroyed tiles that were not basic; DoExecute fills this list and
        /// starts each one alongside the gather animation.
        /// </summary>
        private List<Reaction> otherMorphs = new List<Reaction>();
        private BlastEngine.EventOut spawnEvent;


        public override IEnumerator DoExecute(IBoardView boardView)
        {
            // Removing the spawn event before the loop keeps the power piece's own cell out of
            // both the gather list and the morph list.
            spawnEvent = destroyeds.eventsOut.Find(x => PieceHelper.IsPowerPiece((int)x.tile_type));
            destroyeds.eventsOut.Remove(spawnEvent);

            List<CollectedTile> tilesToRemove = new List<CollectedTile>();
            for (int i = 0; i < destroyeds.eventsOut.Count; i++)
            {
                if (PieceHelper.IsBasic((int)destroyeds.eventsOut[i].prev_tile_type))
                {
                    CollectedTile tileToDestory = boardView.Board.GetCollectedTileAtPosition1D((int)destroyeds.eventsOut[i].idx);
                    if (tileToDestory != null)
                        tilesToRemove.Add(tileToDestory);
                }
                else
                {
                    var m = new MorphSingle();
                    m.ev = destroyeds.eventsOut[i];
                    otherMorphs.Add(m);
                }
            }

            CollectedTile spawnToPos = boardView.Board.GetCollectedTileAtPosition1D((int)spawnEvent.idx);
            if(spawnToPos.tile.spriteRenderer != null)
                spawnToPos.tile.spriteRenderer.sortingLayerName = "Special";

            // Only events that had an overlay and now have none get a RemoveBubble. The spawn
            // event is already out of the list, so its bubble is handled separately below.
            if (destroyeds.eventsOut.Exists(x => x.prev_cell_overlay > 0 && x.cell_overlay == 0))
            {
                List<EventOut> toRemove = destroyeds.eventsOut.FindAll(x => x.prev_cell_overlay > 0 && x.cell_overlay == 0);
                for (int i = 0; i < toRemove.Count; i++)
                {
                    var m = new RemoveBubble();
                    m.ev = toRemove[i];
                    Singleton<CoroutineRunner>.Instance.StartCoroutine(m.DoExecute(boardView));
                }
            }

            if (spawnEvent.prev_cell_overlay > 0)
            {
                var m = new RemoveBubble();
                m.ev = spawnEvent;
                Singleton<CoroutineRunner>.Instance.StartCoroutine(m.DoExecute(boardView));
            }

            for (int i = 0; i < otherMorphs.Count; i++)
            {
                CoroutineRunner.Run(otherMorphs[i].DoExecute(boardView));
            }

            //Animation
            for (int i = 0; i < tilesToRemove.Count; i++)
            {
                CoroutineRunner.Run(MoveTiles(tilesToRemove[i], spawnToPos, boardView));
            }

            if (spawnToPos.tile.Animator != null)
            {
                spawnToPos.tile.Animator.SetTrigger("Morph");
            }
            Singleton<CoroutineRunner>.Instance.StartCoroutine(SpawnSpecialTile(spawnToPos, boardView));

            BoardSounds.Play("special_01");

            boardView.AnimationData.basicSoundPitch = 1;

            // From here the gather and the spawn run for 0.4 s, then the gathered tiles shrink.
            // 0.1 s later they are removed from the board, whether or not their animations have
            // finished.
            yield return new WaitForSeconds(0.4f);

            for (int i = 0; i < tilesToRemove.Count; i++)
            {
                Singleton<CoroutineRunner>.Instance.StartCoroutine(ScaleTilesDown(tilesToRemove[i], boardView));
            }

            yield return new WaitForSeconds(0.1f);

            for (int i = 0; i < tilesToRemove.Count; i++)
            {
                boardView.Board.RemoveTileFromBoard(tilesToRemove[i]);
            }

        }


        /// <summary>
        /// Waits transformDelay, switches the spawn cell to the spawned type and creates combine
        /// particles at it. It then grows the tile from zero to endScale along the Spawn curve and
        /// destroys the particles.
        /// </summary>
        IEnumerator SpawnSpecialTile(CollectedTile collectedTile, IBoardView boardView)
        {
            yield return new WaitForSeconds(boardView.AnimationData.transformDelay);

            GameObject particles = null;
            if (collectedTile.tile != null)
            { 
                collectedTile.tile.Type = (int)spawnEvent.tile_type;
                particles = UnityEngine.Object.Instantiate(boardView.AnimationData.combineParticles, collectedTile.tile.transform.position, Quaternion.identity);
            }

            // The y scale is divided by boardScale, so with boardScale 2 the end scale is (1, 0.5,
            // 1).
            Vector3 endScale = new Vector3(1, 1 / boardView.AnimationData.boardScale, 1);
            float t = 0;
            while (t < 1)
            {
                if(collectedTile.tile != null)
                    collectedTile.tile.transform.localScale = Vector3.LerpUnclamped(Vector3.zero, endScale, boardView.AnimationData.Spawn.Evaluate(t));

                // Advancing t by three times the frame time makes the grow last about a third of a
                // second.
                t += Time.deltaTime * 3;
                yield return null;
            }

            if (collectedTile.tile != null)
            {
                collectedTile.tile.transform.localScale = endScale;
            }
            UnityEngine.Object.Destroy(particles);
        }


        /// <summary>
        /// Each frame moves the tile from its current position toward the target by the Gather
        /// curve value at 1 - t, so it closes in on the spawn cell. Since t falls by transformSpeed
        /// per second, a transformSpeed of 4 makes the move last about 0.25 s; the tile is then
        /// hidden with zero scale.
        /// </summary>
        IEnumerator MoveTiles(CollectedTile collectedTile, CollectedTile moveToTile, IBoardView boardView)
        {
            float t = 1;
            while (t > 0)
            {
                if (collectedTile.tile != null)
                    collectedTile.tile.transform.position = Vector3.LerpUnclamped(collectedTile.tile.transform.position, moveToTile.tile.transform.position, boardView.AnimationData.Gather.Evaluate(1 - t));

                t -= Time.deltaTime * boardView.AnimationData.transformSpeed;
                yield return null;
            }
            collectedTile.tile.transform.localScale = Vector3.zero;
        }


        /// <summary>
        /// Shrinks a tile from full size to zero along the Spawn curve; t grows by seven times the
        /// frame time, so this takes about 0.14 s.
        /// </summary>
        IEnumerator ScaleTilesDown(CollectedTile collectedTile, IBoardView boardView)
        {
            float t = 0;
            while (t < 1)
            {
                if (collectedTile.tile != null)
                    collectedTile.tile.transform.localScale = Vector3.LerpUnclamped(Vector3.one, Vector3.zero, boardView.AnimationData.Spawn.Evaluate(t));

                t += Time.deltaTime * 7;
                yield return null;
            }
            collectedTile.tile.transform.localScale = Vector3.zero;
        }
    }
}
