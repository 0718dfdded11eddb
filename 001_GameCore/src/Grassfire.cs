/*
 * Finds groups of two or more orthogonally adjacent pieces of the same type on a grid stored row
 * by row, using a recursive flood fill. FourWay scans for start points and collects the groups.
 * DoFourWay grows one group and marks each visited index in the static burneds array. The returned
 * list is a static instance that the next FourWay call clears.
 */
using System.Collections.Generic;
using GameCore;

public static class Grassfire 
{
    static int[] burneds;

    static List<Blob> blobs = new List<Blob>();


    public static List<Blob> FourWay(List<IPiece> cellList, List<IPiece> pieceList, int width, int startIndex = 0)
    {
        blobs.Clear();
        // Fresh marks are made on each call. A nonzero entry holds the piece type of an index
        // already placed in a blob.
        burneds = new int[pieceList.Count];
        for (int i = startIndex; i < pieceList.Count; i++)
        {
            if (pieceList[i] != null 
                && burneds[i] == 0 
                && cellList[i].Type == CellType.Tile 
                && pieceList[i].Type != (int)TileType.empty)
            {
                Blob blob = null;
                blob = DoFourWay(i, width, pieceList, burneds, 0, ref blob);

                // A start with no matching neighbour leaves blob null, so single pieces are never
                // reported.
                if (blob != null)
                {
                    blobs.Add(blob);
                }
            }
        }

        return blobs;
    }


    static Blob DoFourWay(int idx, int width, List<IPiece> pieceList, int[] burneds, int iteration, ref Blob blob)
    {
        for (int j = -1; j <= 1; j++)
        {
            for (int i = -(width); i <= width; i += width)
            {
                // The loops try the four offsets ±1 and ±width, and the row test stops ±1 from
                // wrapping. With width 5, index 7 reaches 6, 8, 2 and 12. Index 5 skips 4, because
                // 4/5 is row 0 while 5/5 is row 1.
                if (
                (j != 0 && i == 0 && (idx + j) / width == idx / width) ||
                (j == 0 && i != 0 && (idx + i) % width == idx % width))
                {
                    if (idx + (j + i) < burneds.Length
                        && idx + (j + i) >= 0 
                        && burneds[idx + (j + i)] == 0
                        && pieceList[idx + (j + i)] != null
                        && pieceList[idx].Type == pieceList[idx + (j + i)].Type)
                        {
                            // The first match creates the blob with both the start and the
                            // neighbour and burns both. Neighbours are matched on piece type
                            // alone.
                            if (blob == null)
                            {
                                blob = new Blob();
                                blob.type = pieceList[idx + (j + i)].Type;
                                blob.size = 2;
                                blob.indeces = new List<int>();
                                blob.indeces.Add(idx);
                                blob.indeces.Add(idx + (j + i));
                                burneds[idx] = pieceList[idx].Type;
                                burneds[idx + (j + i)] = pieceList[idx + (j + i)].Type;
                            }
                            else
                            {
                                blob.size++;
                                blob.indeces.Add(idx + (j + i));
                                burneds[idx + (j + i)] = pieceList[idx + (j + i)].Type;
                            }
                            // The fill recurses from the neighbour before trying the remaining
                            // offsets, so it is depth-first and stack depth grows with blob size.
                            blob = DoFourWay(idx + (j + i), width, pieceList, burneds, iteration + 1, ref blob);
                        }

                }
            }
        }

        return blob;
    }


    static Blob NewBlob()
    {
        return new Blob();
    }

    public static void DoEightWay(List<IPiece> pieceList)
    {

    }
}
