/*
 * One layer of one cell on a board the player sees. Setting Type shows the visual for that value:
 * the piece returns its current visual to the pools it was given and takes the one the pools hold
 * for the new value (none when they hold nothing for it). Pos is the position in the board, (x, -y).
 */
using GameCore.ObjectPool;
using UnityEngine;

namespace GameCore
{
    public class Piece : MonoBehaviour, IPiece
    {
        /// <summary>
        /// The range of the power pieces' tile values (rockets, bomb, acorns), as PieceHelper.IsPowerPiece has it.
        /// </summary>
        public static class TYPE
        {
            public const int RANDOM = (int)TileType.rocket_horizontal;
            public const int WILDCARD = (int)TileType.acorn_color_5;
        }

        [SerializeField] protected PieceType layer;
        protected int type;

        public PiecePools pools { get; set; }
        public GameObject current { get; private set; }
        public SpriteRenderer spriteRenderer { get; private set; }
        public Animator Animator { get; private set; }

        public PieceType Layer { get => layer; set => layer = value; }

        public Vector2 Pos
        {
            get => transform.localPosition;
            set => transform.localPosition = new Vector3(value.x, value.y, transform.localPosition.z);
        }

        public int Type
        {
            get => type;
            set
            {
                type = value;
                if (pools == null)
                {
                    return;
                }
                if (current != null)
                {
                    current.GetComponent<PoolObject>().Return();
                }
                current = pools.HasIndex(value) ? pools.Get(value).gameObject : null;
                if (current != null)
                {
                    current.transform.SetParent(transform, false);
                    current.transform.localPosition = Vector3.zero;
                }
                spriteRenderer = current != null ? current.GetComponent<SpriteRenderer>() : null;
                Animator = current != null ? current.GetComponent<Animator>() : null;
            }
        }
    }
}
