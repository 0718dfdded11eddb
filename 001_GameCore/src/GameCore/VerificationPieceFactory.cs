/*
 * Builds the four verification pieces of one cell, always in the order Cell, Tile, TileCover,
 * CellOverlay.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameCore
{
	public class VerificationPieceFactory : MonoBehaviour, IPieceFactory
	{
		public List<IPiece> GetPiece()
		{
			List<IPiece> piece = new List<IPiece>();
			piece.Add(new VerificationPiece() {Layer = PieceType.Cell});
			piece.Add(new VerificationPiece() {Layer = PieceType.Tile});
			piece.Add(new VerificationPiece() {Layer = PieceType.TileCover});
			piece.Add(new VerificationPiece() {Layer = PieceType.CellOverlay});
			return piece;
		}

		public List<IPiece> GetPiece(PieceData data)
		{
			// Fills in types by that fixed order, so index 0 takes data.cell and index 3 takes
			// data.cellOverlay.
			List<IPiece> piece = GetPiece();
			piece[0].Type = data.cell;
			piece[1].Type = data.tile;
			piece[2].Type = data.tileCover;
			piece[3].Type = data.cellOverlay;
			return piece;
		}
	}
}
