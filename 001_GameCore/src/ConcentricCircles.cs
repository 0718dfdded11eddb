/*
 * Groups cells into square rings around a center index, using as the ring number the larger of the
 * column and row distances. GetAll wraps live tiles as CollectedTile pairs, and SortEvents buckets
 * event outputs the same way. Both return exactly nine rings, so distances must stay below 9.
 */
using System.Collections.Generic;
using GameCore;
using UnityEngine;

public static class ConcentricCircles {

    public static List<List<CollectedTile>> GetAll(int index, IBoardView boardView) {
        List<List<CollectedTile>> circles = new List<List<CollectedTile>>();

        for (int i = 0; i < 9; i++) {
            circles.Add(new List<CollectedTile>());
        }

        Vector3 startTilePos = EngineUtility.IndexToPosition(index, boardView.Board.level.width);
        // Starting at level.width means the first row of cells (indices 0 to width - 1) is never
        // placed in a ring.
        for (int i = boardView.Board.level.width; i < boardView.Board.tiles.Count; i++) {
            if (boardView.Board.tiles[i] != null) {
                // Distance here compares each tile's world Pos with IndexToPosition of the center,
                // and the int cast truncates it; a tile 3 columns and 1 row away goes to ring 3.
                float x = Mathf.Abs(startTilePos.x - boardView.Board.tiles[i].Pos.x);
                float y = Mathf.Abs(startTilePos.y - boardView.Board.tiles[i].Pos.y);
                float maxValue = Mathf.Max(x, y);

                // A new CollectedTile wraps the existing tile and cover pieces for this cell.
                CollectedTile ct = new CollectedTile();
                ct.tile = (Piece)boardView.Board.tiles[i];
                ct.tileCover = (Piece)boardView.Board.tileCovers[i];
                circles[(int)maxValue].Add(ct);
            }
        }

        return circles;
    }

    public static List<List<BlastEngine.EventOut>> SortEvents(int index, List<BlastEventCollection> events, IBoardView boardView) {
        List<List<BlastEngine.EventOut>> circles = new List<List<BlastEngine.EventOut>>();
        for (int i = 0; i < 9; i++) {
            circles.Add(new List<BlastEngine.EventOut>());
        }

        int[] startTilePos = EngineUtility.Coordinate1DTo2D(boardView.Board.level.width, index);
        for (int i = 0; i < events.Count; i++) {
            for (int j = 0; j < events[i].eventsOut.Count; j++) {
                // Unlike GetAll, events are measured in grid coordinates from Coordinate1DTo2D,
                // and every event is kept whether or not its cell holds a tile.
                var coords = EngineUtility.Coordinate1DTo2D(boardView.Board.level.width, (int)events[i].eventsOut[j].idx);
                float x = Mathf.Abs(startTilePos[0] - coords[0]);
                float y = Mathf.Abs(startTilePos[1] - coords[1]);
                float maxValue = Mathf.Max(x, y);

                circles[(int)maxValue].Add(events[i].eventsOut[j]);
            }
        }

        return circles;
    }
}
