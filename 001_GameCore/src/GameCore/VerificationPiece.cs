/*
 * Plain data piece storing a type, position and layer, with no scene object behind it.
 */
using UnityEngine;

namespace GameCore
{
	public class VerificationPiece : IPiece
	{
		protected int type;
		[SerializeField] protected PieceType _piece;
		protected Vector2 pos;
		public int Type { get => type; set => type = value; }
		public Vector2 Pos { get => pos; set => pos = value; }
		public PieceType Layer { get => _piece; set => _piece = value; }
	}
}
