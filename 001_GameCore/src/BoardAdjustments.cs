/*
 * After the "BoardsCreated" notification, moves this object horizontally to the middle of the
 * board's cell positions. It then sizes the main camera's orthographic view from the board extent
 * and the screen aspect ratio, never below 8. gameBoard must already hold its cells when that
 * notification arrives.
 */
using System.Collections.Generic;
using GameCore;
using MidaVel.Plugin.Backend;
using UnityEngine;

public class BoardAdjustments : MonoBehaviour
{
    public const float TILE_SIZE = 1f;

    [SerializeField] GameBoard gameBoard;
    private void OnEnable()
    {
        Notifications.Instance.Register("BoardsCreated", AdjustCameraToCenter);
    }

    private void OnDisable()
    {
        Notifications.Instance.Unregister("BoardsCreated", AdjustCameraToCenter);
    }
    void AdjustCameraToCenter(object payload)
    {
        List<IPiece> cells = gameBoard.Board.cells;

        // The extents start at 4.5 rather than at the first cell, so the range always includes
        // 4.5.
        float min_x = 9f / 2f;
        float max_x = 9f / 2f;
        float min_all_x = 9f / 2f;
        float max_all_x = 9f / 2f;

        for (int i = 0; i < cells.Count; i++)
        {
            if (cells[i].Type != CellType.MouseHole && cells[i].Type != CellType.None)
            {
                var x = (cells[i] as Piece).transform.position.x;

                if (x < min_x)
                {
                    min_x = x;
                }
                else if (x > max_x)
                {
                    max_x = x;
                }
            }

            var cellX = (cells[i] as Piece).transform.position.x;
            if (cellX < min_all_x)
            {
                min_all_x = cellX;
            }
            else if (cellX > max_all_x)
            {
                max_all_x = cellX;
            }

        }

        //set position to center calculated by min and max
        transform.position = new Vector3(min_x + ((max_x - min_x) / 2f), transform.position.y, transform.position.z);

        var boardWidth = max_all_x - min_all_x + TILE_SIZE;
        // Half the extent times height over width is the half-height that fits that extent across
        // the screen width, plus a 0.5 margin. Example: an extent of 9 on a 1080×1920 screen gives
        // 4.5 × 1.78 + 0.5 ≈ 8.5.
        Camera.main.orthographicSize = (boardWidth / 2f) * ((float)Screen.height / (float)Screen.width) + 0.5f;

        // The lower bound stops small boards from zooming in past a size of 8.
        if (Camera.main.orthographicSize < 8)
        {
            Camera.main.orthographicSize = 8;
        }
    }
}
