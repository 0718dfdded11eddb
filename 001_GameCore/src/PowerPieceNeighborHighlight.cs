/*
 * Marks power pieces that touch another power piece. Each Veriboard updated notification that
 * carries completion data destroys the previous markers. It then spawns a highlight prefab at
 * every power piece that has an orthogonal power neighbor. The board is a flat list read as rows
 * of VERTICAL_ADJUSTMENT cells.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using MidaVel;
using MidaVel.PopupMediator;
using MidaVel.Plugin.Backend;
using PVBackendLogic;
using PVBackendLogic.Enums;
using PVBackendLogic.Events;
using PVBackendLogic.GameEvents;
using PVBackendLogic.Interfaces;
using Logic;
using Logic.Events;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PowerPieceNeighborHighlight : MonoBehaviour
{
  /// <summary>
  /// Row width of the flat tile list; an offset of plus or minus 9 moves one row.
  /// </summary>
  public const int VERTICAL_ADJUSTMENT = 9;

  [SerializeField]
  protected GameObject prefabHighlight;

  internal List<GameObject> activeHighlights;

  private void OnEnable()
  {
    this.activeHighlights = new List<GameObject>();
    
    Notifications.Instance.Register("Veriboard updated", BoardUpdated);
  }

  private void OnDisable()
  {
    Notifications.Instance.Unregister("Veriboard updated", BoardUpdated);
  }

  private void BoardUpdated(System.Object payload)
  {
    if (payload is GameCore.VerificationBoard.CompleteEventData)
    {
      var eventData = payload as GameCore.VerificationBoard.CompleteEventData;

      this.Updates(eventData.board.tiles);
    }
  }
  
  private void Updates(List<GameCore.IPiece> pieces)
  {
    for (int i = 0; i < activeHighlights.Count; i++)
    {
      if (activeHighlights[i] != null)
      {
        GameObject.Destroy(activeHighlights[i]);
      }
    }
    
    activeHighlights = new List<GameObject>();
    
    for (int i = 0; i < pieces.Count; i++)
    {
      var piece = pieces[i];
      // The cast assumes every tile is a GameCore.Piece; any other IPiece throws here.
      if (IsPowerPiece((GameCore.Piece)piece) && HasNeighboringPowerPieces(pieces, i))
      {
        GameObject highlightObject = GameObject.Instantiate(prefabHighlight, ((GameCore.Piece)piece).transform.position, Quaternion.identity);
        activeHighlights.Add(highlightObject);
      }
    }
  }
  

  private bool IsPowerPiece(GameCore.Piece piece)
  {
    // Relies on the enum's ordering: every type from RANDOM through WILDCARD counts as a power
    // piece.
    return piece.Type >= GameCore.Piece.TYPE.RANDOM && piece.Type <= GameCore.Piece.TYPE.WILDCARD;
  }
  
  private bool HasNeighboringPowerPieces(List<GameCore.IPiece> pieces, int index)
  {
    int[] offsets = {VERTICAL_ADJUSTMENT, -VERTICAL_ADJUSTMENT, 1, -1 };

    foreach (var offset in offsets)
    {
      int neighborIndex = index + offset;
      // Horizontal neighbors must share a row. Index 17 with offset +1 gives 18; 18/9 is 2 while
      // 17/9 is 1, so the wrap into the next row is rejected. Vertical offsets only need the
      // bounds check.
      if (neighborIndex < pieces.Count && neighborIndex >= 0 && (offset == VERTICAL_ADJUSTMENT || offset == -VERTICAL_ADJUSTMENT || neighborIndex / VERTICAL_ADJUSTMENT == index / VERTICAL_ADJUSTMENT) && IsPowerPiece((GameCore.Piece)pieces[neighborIndex]))
      {
        return true;
      }
    }
    return false;
  }
}
