/*
 * Makes the pieces of the board the player sees, as copies of one piece object. Initialize sets up
 * the pools of visuals from the piece cache's lookup tables: tiles from Lookup, cell overlays from
 * CellOverlayLookup; cells and tile covers show nothing of their own.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameCore
{
    public class PieceFactory : MonoBehaviour, IPieceFactory
    {
        [SerializeField] protected GamePieceCache cache;
        [SerializeField] protected Piece piece;

        protected PiecePools tilePools;
        protected PiecePools overlayPools;

        public void Initialize()
        {
            tilePools = new GameObject("Tile pools").AddComponent<PiecePools>();
            tilePools.Instantiate(cache.Lookup);
            overlayPools = new GameObject("Cell overlay pools").AddComponent<PiecePools>();
            overlayPools.Instantiate(cache.CellOverlayLookup);
        }

        public List<IPiece> GetPiece(PieceData data)
        {
            return new List<IPiece>
            {
                Make(PieceType.Cell, data.cell),
                Make(PieceType.Tile, data.tile),
                Make(PieceType.TileCover, data.tileCover),
                Make(PieceType.CellOverlay, data.cellOverlay)
            };
        }

        public CollectedTile GetCollectedTile(int type, int cover = 0)
        {
            return new CollectedTile { tile = Make(PieceType.Tile, type), tileCover = Make(PieceType.TileCover, cover) };
        }

        protected Piece Make(PieceType layer, int type)
        {
            Piece made = Instantiate(piece);
            made.gameObject.SetActive(true);
            made.Layer = layer;
            made.pools = layer == PieceType.Tile ? tilePools : layer == PieceType.CellOverlay ? overlayPools : null;
            made.Type = type;
            return made;
        }
    }
}
