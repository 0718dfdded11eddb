/*
 * Restores the previous board snapshot from boardView.savedBoardData, popping the most recent
 * entry. It records the tiles whose type will change and lifts them away. It then rewrites every
 * cell's tile, tile cover and overlay from the snapshot and drops the changed tiles back in from
 * below. A clock effect plays throughout and is destroyed 0.3 seconds after DoExecute finishes.
 * Snapshot column 1 holds the overlay type, 2 the tile cover type and 3 the tile type, with rows
 * indexed by the same 1D cell index as Board.tiles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static UnityEngine.Object;
using GameCore;
using System;

public class BoosterUndo : Reaction {

    GameObject clock;

    public override IEnumerator DoExecute(IBoardView boardView) {
        // With nothing saved, the coroutine ends at once, with no sound or effect.
        if (boardView.savedBoardData == null) {
            yield break;
        }
        if (boardView.savedBoardData.Count == 0) {
            yield break;
        }

        uint[,] lastBoard = boardView.savedBoardData.Pop();

        // Only non-empty cells whose type differs from the snapshot are animated; empty cells are
        // filled later without a lift or landing.
        List<CollectedTile> tilesThatWillChange = new List<CollectedTile>();
        for (int i = 0; i < boardView.Board.tiles.Count; i++) {
            if (boardView.Board.tiles[i] != null) {
                if (boardView.Board.tiles[i].Type != lastBoard[i, 3]) {
                    tilesThatWillChange.Add(boardView.Board.GetCollectedTileAtPosition1D(i));
                }
            }
        }

        SoundManager.Instance.PlaySound("rewind", null);
        clock = Instantiate(boardView.AnimationData.undoClockAnimation);

        yield return new WaitForSeconds(0.2f);

        // Changed tiles rise in parallel. Each takes up to 0.1 second of delay plus about 0.67
        // seconds of motion, so the 0.8 second wait below lets them finish before types are
        // rewritten.
        for (int i = 0; i < tilesThatWillChange.Count; i++) {
            CoroutineRunner.Instance.StartCoroutine(MoveTileUp(tilesThatWillChange[i], boardView));
        }

        yield return new WaitForSeconds(0.8f);

        // An exception is logged and stops rewriting the remaining cells, but the landing
        // animation below still runs.
        try {
            for (int i = 0; i < boardView.Board.tiles.Count; i++) {
                // An empty cell gets a fresh piece from the piece factory. Its tile goes under
                // parents[1] and its cover under parents[2], it is placed at the cell's position,
                // and both go into the board arrays.
                if (boardView.Board.tiles[i] == null) {
                    CollectedTile ct = ((PieceFactory)boardView.PieceFactory).GetCollectedTile((int)lastBoard[i, 3]);
                    ct.tile.transform.SetParent(boardView.Board.parents[1]);
                    ct.tileCover.transform.SetParent(boardView.Board.parents[2]);
                    ct.Position = EngineUtility.IndexToPosition(i, boardView.Board.level.width);
                    boardView.Board.tiles[i] = ct.tile;
                    boardView.Board.tileCovers[i] = ct.tileCover;
                }
                else {
                    // Existing pieces are retyped in place, and their positions reset to the
                    // cell's grid position.
                    boardView.Board.tiles[i].Type = (int)lastBoard[i, 3];
                    boardView.Board.tileCovers[i].Type = (int)lastBoard[i, 2];

                    boardView.Board.tiles[i].Pos = EngineUtility.IndexToPosition(i, boardView.Board.level.width);
                    boardView.Board.tileCovers[i].Pos = EngineUtility.IndexToPosition(i, boardView.Board.level.width);
                }

                // Overlays are rewritten for every cell. Sorting layers are reset to the Tile and
                // TileCover names, since other reactions such as the power-piece combine change
                // them.
                boardView.Board.cellOverlays[i].Type = (int)lastBoard[i, 1];
                if (((Piece)boardView.Board.tiles[i]).spriteRenderer != null) {
                    ((Piece)boardView.Board.tiles[i]).spriteRenderer.sortingLayerName = PieceType.Tile.ToString();
                }
                if (((Piece)boardView.Board.tileCovers[i]).spriteRenderer != null) {
                    ((Piece)boardView.Board.tileCovers[i]).spriteRenderer.sortingLayerName = PieceType.TileCover.ToString();
                }
            }
        }
        catch (Exception e) {
            Debug.LogError("Undo Failed on Game Board \n" + e.ToString());
        }

        // Changed tiles are hidden at zero scale before their landing starts, so they don't show
        // their restored type before moving in.
        for (int i = 0; i < tilesThatWillChange.Count; i++) {
            tilesThatWillChange[i].tile.transform.localScale = Vector3.zero;
            tilesThatWillChange[i].tileCover.transform.localScale = Vector3.zero;
            CoroutineRunner.Instance.StartCoroutine(ScaleTileUp(tilesThatWillChange[i], boardView));
        }

        yield return new WaitForSeconds(0.7f);


        // Run separately so DoExecute finishes without waiting the extra 0.3 seconds for the clock
        // to go.
        CoroutineRunner.Run(Wait());

        yield return null;
    }

    IEnumerator Wait() {
        yield return new WaitForSeconds(0.3f);
        GameObject.Destroy(clock);
    }

    /// <summary>
    /// Raises the tile toward y = 4 on the Gather curve, unclamped so the curve may overshoot. It
    /// then returns the tile to its start and hides it at zero scale until it is retyped.
    /// </summary>
    IEnumerator MoveTileUp(CollectedTile tile, IBoardView boardView) {
        yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 0.1f));
        Vector3 startPos = tile.Position;
        Vector3 endPos = startPos;
        endPos.y = 4f;
        float t = 0f;
        while (t < 1f) {
            tile.Position = Vector3.LerpUnclamped(startPos, endPos, boardView.AnimationData.Gather.Evaluate(t));
            t += Time.deltaTime * 1.5f;
            yield return null;
        }

        tile.Position = startPos;
        tile.tile.transform.localScale = Vector3.zero;
        tile.tileCover.transform.localScale = Vector3.zero;
    }

    IEnumerator ScaleTileUp(CollectedTile tile, IBoardView boardView) {
        yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 0.04f));

        // The y scale is the inverse of boardScale, about 1.087 with the default 0.92.
        Vector3 endScale = new Vector3(1f, 1 / boardView.AnimationData.boardScale, 1f);

        // The tile moves from y = -12 to its cell position along RewindLand; at 1.4 per second
        // this takes about 0.71 seconds.
        Vector3 startPos = tile.Position;
        startPos.y = -12f;
        Vector3 endPos = tile.Position;

        tile.tile.transform.localScale = endScale;
        tile.tileCover.transform.localScale = endScale;

        float t = 0f;
        while (t < 1f) {
            tile.Position = Vector3.LerpUnclamped(startPos, endPos, boardView.AnimationData.RewindLand.Evaluate(t));
            t += Time.deltaTime * 1.4f;
            yield return null;
        }

        tile.Position = endPos;
        tile.tile.transform.localScale = endScale;
        tile.tileCover.transform.localScale = endScale;
    }
}
