/*
 * Changes tiles on the board to new types from a list of events, with per-type animations, delays
 * and sounds. DoExecute resolves each event in specialSpawns to its cell's tile and drops events
 * whose cell is empty, which keeps the tile list and specialSpawns index-aligned.
 * AnimateToChangeType starts one ChangeSingleTile per tile, 0.01 s apart, then waits out the
 * longest pre-change delay. ChangeSingleTile fires a trigger, waits, sets the new type and sorting
 * layer, and may scale the tile in or fire the trigger again. The lookup helpers key off the
 * previous type, except AnimationTriggerAfterIn, which uses the new one.
 */
using static GameCore.BlastEngine;
using MidaVel.Plugin.Backend;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GameCore
{
    public class SpawnSpecials : Reaction
    {
        public List<EventOut> specialSpawns = new List<EventOut>();
        private string[] sounds;


        public override IEnumerator DoExecute(IBoardView boardView)
        {
            List<CollectedTile> tiles = new List<CollectedTile>();
            for (int i = 0; i < specialSpawns.Count; i++)
            {
                CollectedTile tileToDestory = boardView.Board.GetCollectedTileAtPosition1D((int)specialSpawns[i].idx);
                if (tileToDestory != null)
                    tiles.Add(tileToDestory);
                else
                    specialSpawns.RemoveAt(i--);
            }
            sounds = BoardSounds.SoundsToPlay(specialSpawns);
            yield return AnimateToChangeType(tiles, boardView);
        }


        IEnumerator AnimateToChangeType(List<CollectedTile> tiles, IBoardView boardView)
        {
            for (int i = 0; i < tiles.Count; i++)
            {
                // The sounds array can be shorter than the tile list; tiles past its end play no
                // sound.
                if (sounds.Length > i)
                    BoardSounds.Play(sounds[i]);

                // Tiles and specialSpawns share indices here only because DoExecute removed every
                // event it found no tile for.
                Singleton<CoroutineRunner>.Instance.StartCoroutine(ChangeSingleTile(tiles[i], specialSpawns[i], boardView));
                yield return new WaitForSeconds(0.01f);
            }
            // The final wait is the largest WaitTime among the events plus 0.1 s, counted from the
            // last tile's start. For one basic color (0.17) and one box (0.4) it is 0.5 s, and it
            // does not include the scale-in that AnimateNewTileIn adds.
            float waitTime = 0;
            for(int i = 0; i < specialSpawns.Count; i++)
            {
                float rendererTime = WaitTime(specialSpawns[i], boardView);
                if(rendererTime > waitTime)
                {
                    waitTime = rendererTime;
                }
            }
            yield return new WaitForSeconds(waitTime + 0.1f);
        }


        /// <summary>
        /// The trigger name and the delay both come from the previous type, and the type is
        /// replaced only after that delay.
        /// </summary>
        IEnumerator ChangeSingleTile(CollectedTile tile, EventOut ev, IBoardView boardView)
        {
            string animName = AnimationName(ev);
            if (tile.tile.Animator != null)
            {
                tile.tile.Animator.SetTrigger(animName);
            }

            // This check uses the new type, while WaitTime's popcorn case uses the previous type.
            if(ev.tile_type == (int)TileType.popcorn)
            {
                AnimatePopCorn(tile, boardView);
            }            

            yield return new WaitForSeconds(WaitTime(ev, boardView));

            tile.tile.Type = (int)ev.tile_type;
            if (tile.tile.spriteRenderer != null)
            {
                if (PieceHelper.HasSpecialSpriteOrder((TileType)tile.tile.Type))
                    tile.tile.spriteRenderer.sortingLayerName = "Special";
                else
                    tile.tile.spriteRenderer.sortingLayerName = "Tile";

                tile.tile.spriteRenderer.sortingOrder = 0;
            }

            if (NewTileShouldAnimateIn(ev, boardView))
            {
                yield return AnimateNewTileIn(tile, boardView);
            }

            if (AnimationTriggerAfterIn(ev))
            {
                // Waits one frame after the type change before firing the trigger again.
                // AnimationName reads the same event, so the name matches the first trigger.
                yield return null;
                animName = AnimationName(ev);
                if (tile.tile.Animator != null)
                {
                    tile.tile.Animator.SetTrigger(animName);
                }
            }
        }

        private void AnimatePopCorn(CollectedTile tiles, IBoardView boardView)
        {
            Notifications.Instance.Dispatch("PopCorn Block Hited", tiles.tile.Pos);
        }

        /// <summary>
        /// Grows the tile from zero to an end scale whose y is divided by boardScale. Since t rises
        /// by three times the frame time, this takes about a third of a second.
        /// </summary>
        IEnumerator AnimateNewTileIn(CollectedTile collectedTile, IBoardView boardView)
        {
            Vector3 endScale = new Vector3(1, 1 / boardView.AnimationData.boardScale, 1);
            float t = 0;
            while (t < 1)
            {
                collectedTile.tile.transform.localScale = Vector3.LerpUnclamped(Vector3.zero, endScale, boardView.AnimationData.Spawn.Evaluate(t));
                t += Time.deltaTime * 3;
                yield return null;
            }
            collectedTile.tile.transform.localScale = endScale;
        }


        /// <summary>
        /// Boxes at density 0 map to Morph_Layer_1 and at density 1 to Morph_Layer_2; density 2
        /// boxes and every other previous type use Morph.
        /// </summary>
        private string AnimationName(EventOut ev)
        {
            switch (ev.prev_tile_type)
            {
                case (uint)TileType.box_color_0_density_0:
                case (uint)TileType.box_color_1_density_0:
                case (uint)TileType.box_color_2_density_0:
                case (uint)TileType.box_color_3_density_0:
                case (uint)TileType.box_color_4_density_0:
                case (uint)TileType.box_color_5_density_0:
                case (uint)TileType.box_color_X_density_0:
                        return "Morph_Layer_1";

                case (uint)TileType.box_color_0_density_1:
                case (uint)TileType.box_color_1_density_1:
                case (uint)TileType.box_color_2_density_1:
                case (uint)TileType.box_color_3_density_1:
                case (uint)TileType.box_color_4_density_1:
                case (uint)TileType.box_color_5_density_1:
                case (uint)TileType.box_color_X_density_1:
                        return "Morph_Layer_2";
            }
            return "Morph";
        }


        /// <summary>
        /// Delay before the new type is applied: 0.4 s for boxes of any density and for unlisted
        /// types, 0.2 s for mushrooms, 0.17 s for basic colors and none for popcorn.
        /// </summary>
        private float WaitTime(EventOut ev, IBoardView boardView)
        {
            float time = 0;
            switch (ev.prev_tile_type)
            {
                case (uint)TileType.box_color_0_density_0:
                case (uint)TileType.box_color_1_density_0:
                case (uint)TileType.box_color_2_density_0:
                case (uint)TileType.box_color_3_density_0:
                case (uint)TileType.box_color_4_density_0:
                case (uint)TileType.box_color_5_density_0:
                case (uint)TileType.box_color_X_density_0:

                case (uint)TileType.box_color_0_density_1:
                case (uint)TileType.box_color_1_density_1:
                case (uint)TileType.box_color_2_density_1:
                case (uint)TileType.box_color_3_density_1:
                case (uint)TileType.box_color_4_density_1:
                case (uint)TileType.box_color_5_density_1:
                case (uint)TileType.box_color_X_density_1:

                case (uint)TileType.box_color_0_density_2:
                case (uint)TileType.box_color_1_density_2:
                case (uint)TileType.box_color_2_density_2:
                case (uint)TileType.box_color_3_density_2:
                case (uint)TileType.box_color_4_density_2:
                case (uint)TileType.box_color_5_density_2:
                case (uint)TileType.box_color_X_density_2:
                    time = 0.4f;
                    break;

                case (uint)TileType.mushroom_color_0:
                case (uint)TileType.mushroom_color_1:
                case (uint)TileType.mushroom_color_2:
                case (uint)TileType.mushroom_color_3:
                case (uint)TileType.mushroom_color_4:
                case (uint)TileType.mushroom_color_5:
                case (uint)TileType.mushroom:
                    time = 0.2f;
                    break;

                case (uint)TileType.popcorn:
                    time = 0f;
                    break;

                case (uint)TileType.color_0:
                case (uint)TileType.color_1:
                case (uint)TileType.color_2:
                case (uint)TileType.color_3:
                case (uint)TileType.color_4:
                case (uint)TileType.color_5:
                    time = 0.17f;
                    break;
                default:
                    time = 0.4f;
                    break;
            }
            return time;
        }

        /// <summary>
        /// Only tiles that were a basic color or UNKNOWN before the change scale in from zero.
        /// </summary>
        private bool NewTileShouldAnimateIn(EventOut ev, IBoardView boardView)
        {
            switch (ev.prev_tile_type)
            {
                case (uint)TileType.color_0:
                case (uint)TileType.color_1:
                case (uint)TileType.color_2:
                case (uint)TileType.color_3:
                case (uint)TileType.color_4:
                case (uint)TileType.color_5:
                case (uint)TileType.UNKNOWN:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True only when the new type is popcorn, which gets its trigger fired a second time after
        /// the type change.
        /// </summary>
        private bool AnimationTriggerAfterIn(EventOut ev)
        {
            switch (ev.tile_type)
            {
                case (uint)TileType.popcorn:
                    return true;
            }
            return false;
        }
    }
}
