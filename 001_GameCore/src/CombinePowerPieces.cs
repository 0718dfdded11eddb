/*
 * Animates several power pieces combining into one. The first found tile stays as the morphing
 * tile, and after transformDelay it takes the highest previous type among the events, with
 * particles. The other tiles shrink and gather onto it meanwhile. Afterwards the gathered tiles
 * are removed from the board, and so is the morphing tile when removePowerPieceOnceDone is set.
 * The shrink loop and SpawnSpecialTile run in parallel, and both act on the morphing tile.
 */
using System.Collections;
using System.Collections.Generic;
using GameCore;
using UnityEngine;
using static GameCore.BlastEngine;

public class CombinePowerPieces : Reaction {
    int toRemove;
    public List<EventOut> combinedTileEvents = new List<EventOut>();

    public bool removePowerPieceOnceDone = true;

    public override IEnumerator DoExecute(IBoardView boardView) {
        List<CollectedTile> tilesToRemove = new List<CollectedTile>();
        // Found tiles move to the "Special" sorting layer. At least one event must resolve to a
        // tile, because the first found tile becomes the morphing tile.
        for (int i = 0; i < combinedTileEvents.Count; i++) {
            CollectedTile ct = boardView.Board.GetCollectedTileAtPosition1D((int)combinedTileEvents[i].idx);
            if (ct != null) {
                tilesToRemove.Add(ct);
                if (ct.tile.spriteRenderer != null) {
                    ct.tile.spriteRenderer.sortingLayerName = "Special";
                }
            }
            toRemove++;
        }

        CollectedTile morphingTile = tilesToRemove[0];

        tilesToRemove.RemoveAt(0);

        CoroutineRunner.Instance.StartCoroutine(SpawnSpecialTile(morphingTile, boardView, removePowerPieceOnceDone));

        BoardSounds.Play("acornRocketBomb_01");

        // t counts down from 1 at transformSpeed per second, which is one second at the default.
        // Scale follows Smooth from Evaluate(1) toward Evaluate(0), while Gather is sampled
        // forward as 1 - t.
        float t = 1;
        while (t > 0) {
            for (int i = 0; i < tilesToRemove.Count; i++) {
                tilesToRemove[i].tile.transform.localScale = (Vector3.one * boardView.AnimationData.Smooth.Evaluate(t));
                tilesToRemove[i].tileCover.transform.localScale = (Vector3.one * boardView.AnimationData.Smooth.Evaluate(t));

                // Each frame lerps from the tile's current position rather than its start, so the
                // pull compounds: a Gather value of 0.5 covers half the remaining distance on that
                // frame.
                tilesToRemove[i].tile.transform.position = Vector3.LerpUnclamped(tilesToRemove[i].tile.transform.position, morphingTile.tile.transform.position, boardView.AnimationData.Gather.Evaluate(1f - t));
            }

            t -= Time.deltaTime * boardView.AnimationData.transformSpeed;
            yield return null;
        }

        for (int i = 0; i < tilesToRemove.Count; i++) {
            tilesToRemove[i].tile.transform.localScale = Vector3.zero;
            tilesToRemove[i].tileCover.transform.localScale = Vector3.zero;
        }

        if (removePowerPieceOnceDone == true) {
            boardView.Board.RemoveTileFromBoard(morphingTile);
        }

        for (int i = 0; i < tilesToRemove.Count; i++) {
            boardView.Board.RemoveTileFromBoard(tilesToRemove[i]);
        }
    }

    /// <summary>
    /// Waits transformDelay, then spawns combine particles, plus bomb particles when the result is
    /// a bomb, and sets the tile's type. It then scales the tile on a curve for about half a
    /// second. When the tile will be removed, the remove curve is used and the tile is hidden at
    /// the end.
    /// </summary>
    IEnumerator SpawnSpecialTile(CollectedTile collectedTile, IBoardView boardView, bool shouldRemove) {
        yield return new WaitForSeconds(boardView.AnimationData.transformDelay);

        var type = FindHighestType(combinedTileEvents);

        GameObject.Instantiate(boardView.AnimationData.combineParticles, collectedTile.tile.transform.position, Quaternion.identity);
        if (type == (int)TileType.bomb) {
            GameObject.Instantiate(boardView.AnimationData.combineBombParticles, collectedTile.tile.transform.position, Quaternion.identity);
        }

        AnimationCurve curve;
        if (shouldRemove == true) {
            curve = boardView.AnimationData.CombinedSpawnAndRemove;
        }
        else {
            curve = boardView.AnimationData.CombinedSpawn;
        }

        // The type is written only when it differs.
        if (collectedTile.tile.Type != type) {
            collectedTile.tile.Type = type;
        }

        float t = 0;
        while (t < 1f) {
            // x and y share the same curve value, and z scale stays at 0.
            collectedTile.tile.transform.localScale = new Vector3(curve.Evaluate(t), curve.Evaluate(t), 0);
            t+= Time.deltaTime * 2f;
            yield return null;
        }

        if (shouldRemove == true) {
            collectedTile.tile.transform.localScale = Vector3.zero;
        }
    }

    /// <summary>
    /// Returns the largest prev_tile_type among the events, or 0 for an empty list; types 2, 5 and
    /// 3 give 5.
    /// </summary>
    int FindHighestType(List<EventOut> events) {
        int highestType = 0;
        for (int i = 0; i < events.Count; i++) {
            if (highestType < events[i].prev_tile_type) {
                highestType = (int)events[i].prev_tile_type;
            }
        }

        return highestType;
    }
}
