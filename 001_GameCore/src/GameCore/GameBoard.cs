/*
 * The board the player plays on. Its collider covers the board's cells; a click on it sends
 * "OnInteractionWithTile" with the clicked cell's {column, row}, while "Set input state" has
 * input on.
 */
using MidaVel.Plugin.Backend;
using UnityEngine;

namespace GameCore
{
    /// <summary>
    /// Starts false, so every click is ignored until a "Set input state" notification carries true.
    /// </summary>
    public class GameBoard : BoardView, IClickable
    {
        protected bool inputOn;

        protected override void OnEnable()
        {
            base.OnEnable();
            // The handler is registered only while the board is enabled. SetInputState casts the
            // payload, so the payload must be a bool.
            Notifications.Instance.Register("Set input state", SetInputState);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Notifications.Instance.Unregister("Set input state", SetInputState);
        }

        void SetInputState(object payload)
        {
            inputOn = (bool)payload;
        }

        public override void Create(BoardData boardData)
        {
            base.Create(boardData);
            var area = GetComponent<BoxCollider2D>();
            area.size = new Vector2(Board.level.width, Board.level.height);
            // Cell centres sit at local (x, -y), so the cells span -0.5 to width-0.5 across and
            // 0.5 to -(height-0.5) down. For example, width 8 gives size 8 and offset 3.5, which
            // covers -0.5 to 7.5.
            area.offset = new Vector2((Board.level.width - 1) / 2f, -(Board.level.height - 1) / 2f);
        }

        public void OnClickDown(TouchData touchData)
        {
        }

        public void OnClickUp(TouchData touchData)
        {
        }

        public void OnClicked(TouchData touchData)
        {
            var point = transform.InverseTransformPoint(Camera.main.ScreenToWorldPoint(touchData.ScreenPosition));
            // Adding 0.5 before flooring snaps to the nearest cell centre, and y is negated back
            // into a row. Local (2.3, -4.6) gives column 2, row 5.
            int x = Mathf.FloorToInt(point.x + 0.5f), y = Mathf.FloorToInt(0.5f - point.y);
            // Drops clicks that snap to a cell outside the grid, and all clicks while input is
            // off.
            if (inputOn && x >= 0 && x < Board.level.width && y >= 0 && y < Board.level.height)
            {
                Notifications.Instance.Dispatch("OnInteractionWithTile", new int[] { x, y });
            }
        }
    }
}
