/*
 * Counts turns used against a turn limit that can grow; the limit is reached once turns used is
 * equal to or above the total.
 */
using UnityEngine;

namespace GameCore.Objectives
{
    public class TurnCounter
    {
        public int totalTurns;
        public int turnsUsed;

        public TurnCounter(int turns)
        {
            totalTurns = turns;
        }

        public void OnMove()
        {
            turnsUsed++;
        }

        public void IncrementTotalTurns(int turnsToAdd)
        {
            totalTurns += turnsToAdd;
        }

        public bool GameOver()
        {
            return turnsUsed >= totalTurns;
        }
    }
}
