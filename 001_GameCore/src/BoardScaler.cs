/*
 * Stretches the board vertically by scaleSlider when boards are created, then counter-scales child
 * pieces so that only cells stretch. It then sends the factor in a Boards Scaled notification.
 * ScaleUpdateBoard reuses the piece list that ScaleBoard collects.
 */
using GameCore;
using MidaVel.Plugin.Backend;
using System.Collections.Generic;
using UnityEngine;

public class BoardScaler : MonoBehaviour
{
    Transform boardParent;
    /// <summary>
    /// The 0.5 to 1.5 inspector range keeps the 1/scaleSlider divisor well away from zero.
    /// </summary>
    [Range(0.5f, 1.5f)]
    public float scaleSlider = 1f;

    private void OnEnable()
    {
        Notifications.Instance.Register("BoardsCreated", this.ScaleBoard);
    }

    private void OnDisable()
    {
        Notifications.Instance.Unregister("BoardsCreated", this.ScaleBoard);
    }



    List<Piece> pieces = new List<Piece>();

    void ScaleBoard(object payload)
    {
            pieces.AddRange(GetComponentsInChildren<Piece>());
            this.transform.localScale = new Vector3(1f, scaleSlider, 1f);
            foreach (Piece piece in pieces)
            {
                if (!piece.name.Contains("Cell"))
                {
                    // A child local y of 1/scaleSlider cancels the parent's y scale. With 0.8 the
                    // piece gets 1.25, and 0.8 × 1.25 = 1.
                    piece.transform.localScale = new Vector3(1f, 1 / scaleSlider, 1f);
                }
                else
                {
                    // Pieces whose names contain Cell keep unit local scale, so they stretch with
                    // the board.
                    piece.transform.localScale = Vector3.one;
                }
            }
            Notifications.Instance.Dispatch("Boards Scaled", scaleSlider);      
    }

    void ScaleUpdateBoard(object payload)
    {
            this.transform.localScale = new Vector3(1f, scaleSlider, 1f);
            foreach (Piece piece in pieces)
            {
                if (piece.Type != (int)TileType.empty)
                {
                    piece.transform.localScale = new Vector3(1f, 1 / scaleSlider, 1f);
                }
            }
    }

}
