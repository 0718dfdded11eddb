/*
 * A board view without visuals that keeps BoardData in step with engine output. Each raw event is
 * applied to the data at once, then the batch and the board are dispatched together as a Veriboard
 * updated notification. Undo restores layer types from the inherited savedBoardData stack.
 */
using System;
using static GameCore.BlastEngine;
using MidaVel.Plugin.Backend;
using Array = System.Array;
using Debug = UnityEngine.Debug;

namespace GameCore
{
	public class VerificationBoard : BoardView
	{
		public override void Create(BoardData boardData)
		{
			Board = boardData;
		}

		public override void OnNewEvents(EventData eventData)
		{
			for(int i = 0; i < eventData.rawEvents.Count; i++)
			{
				UpdatePieceInstant(eventData.rawEvents[i]);
			}
			
			Notifications.Instance.Dispatch("Veriboard updated", new CompleteEventData(){eventData = eventData, board = Board});
		}

		private void UpdatePieceInstant(EventOut eo)
		{
			if(eo.type == 1) // Board_Changed
			{
				Board.cellOverlays[(int) eo.idx].Type = (int) eo.cell_overlay;
				Board.tileCovers[(int) eo.idx].Type = (int) eo.tile_cover;
				Board.tiles[(int) eo.idx].Type = (int) eo.tile_type;
			}
			else if(eo.type == 2) // Swap
			{
				// Exchanges both the slots and the stored positions, so each piece's Pos keeps
				// matching its new index. Event types other than 1 and 2 change nothing.
				IPiece t1 = Board.tiles[(int) eo.idx_swap_with];
				IPiece t2 = Board.tiles[(int) eo.idx];
				var p = t1.Pos;
				var t = t1;

				t1.Pos = new UnityEngine.Vector2(t2.Pos.x, t2.Pos.y);
				t2.Pos = p;

				Board.tiles[(int) eo.idx_swap_with] = t2;
				Board.tiles[(int) eo.idx] = t;
			}
		}
		
		public override void Undo(object payload)
		{
			if(savedBoardData == null)
			{
				return;
			}
            
			if(savedBoardData.Count == 0)
			{
				return;
			}
            
			var pop = savedBoardData.Pop();

			// Each snapshot row holds the cell overlay, tile cover and tile types in columns 1 to
			// 3; column 0 is not read.
			for(int i = 0; i < Board.tiles.Count; i++)
			{
				Board.tiles[i].Type = (int) pop[i, 3];
				Board.tileCovers[i].Type = (int) pop[i, 2];
				Board.cellOverlays[i].Type = (int) pop[i, 1]; 
			}
		}

		public class CompleteEventData
		{
			public EventData eventData;
			public BoardData board;
		}
	}
}
