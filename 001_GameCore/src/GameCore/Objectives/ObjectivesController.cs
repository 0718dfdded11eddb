/*
 * Runs the rules of one level. On each move it updates every objective, adds score, counts turns
 * and decides whether the level is won or out of turns, announcing each change through
 * Notifications. OnNewGame must run before OnMove, because it builds the turn and score counters
 * and takes the level's objectives. Before a move changes anything, OnMove pushes a snapshot onto
 * three stacks in step, and the UndoUsed notification pops them to roll the last move back.
 */
using MidaVel.Plugin.Backend;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GameCore.Objectives
{
    public class ObjectivesController : MonoBehaviour
    {
        /// <summary>
        /// The three stacks are pushed and popped together, one entry per move, so their counts
        /// stay equal.
        /// </summary>
        protected Stack<Objective[]> savedObjectives = new Stack<Objective[]>();
        protected Stack<int> savedScores = new Stack<int>();
        protected Stack<int> savedTurnsUsed = new Stack<int>();

        protected ScoreCounter scoring;
        protected TurnCounter turns;
        protected Objective[] objectives;

        protected int specialPiecesCreated;

        public bool gameOver;
        public float startAt;

        private void OnEnable()
        {
            Notifications.Instance.Register("UndoUsed", Undo);
        }

        private void OnDisable() 
        {
            Notifications.Instance.Unregister("UndoUsed", Undo);
        }

        public void OnNewGame(Level level, ScoreData scoreData)
        {
            turns = new TurnCounter(level.maxTurns);
            scoring = new ScoreCounter(scoreData, level.starData.scores);
            objectives = level.objectives;
            gameOver = false;
            startAt = Time.time;
        }

        /// <summary>
        /// Once gameOver is set, moves are ignored and no snapshot is taken.
        /// </summary>
        public void OnMove(BlastEngine.EventData eventData, BoardData board, BlastEngine.EventInType inputType)
        {
            if (gameOver)
                return;

            // A new array holding the current elements, pushed together with the points and turns
            // used before anything below changes them.
            Objective[] saveCopy = new Objective[objectives.Length];
            for (int i = 0; i < objectives.Length; i++)
            {
                saveCopy[i] = objectives[i];
            }

            savedObjectives.Push(saveCopy);

            savedScores.Push(scoring.GetPoints());
            savedTurnsUsed.Push(turns.turnsUsed);

            int score = 0;
            for (int i = 0; i < objectives.Length; i++)
            {
                Objective objective = objectives[i];
                int count = 0;
                if (objective.TryUpdate(eventData, board, out count))
                {
                    // Each ScoreCounter call returns the running total, not the amount added, so
                    // the dispatched score is the new total; completing an objective adds the goal
                    // bonus on top of the partial points.
                    score = scoring.CompleteObjectivePartial(count);
                    if (objective.completed)
                        score = scoring.CompleteObjective();

                    Notifications.Instance.Dispatch("Objective Updated", objective);
                    Notifications.Instance.Dispatch("score updated with new value", score);

                    // Writes the updated local back into the array, so later reads see the result
                    // of TryUpdate.
                    objectives[i] = objective;
                }
            }

            int powerPiecesCreated = 0;
            // Power-piece points are added after the objectives, and the total is dispatched again
            // even if no power piece was created.
            score = scoring.CountPowerPiecesExecuted(eventData, out powerPiecesCreated);
            specialPiecesCreated += powerPiecesCreated;
            
            Notifications.Instance.Dispatch("score updated with new value", score);
            Notifications.Instance.Dispatch("Fly Objective", eventData);

            // Only tap input uses a turn; other input types still score and update objectives.
            if(inputType == BlastEngine.EventInType.tap)
            {
                turns.OnMove();
                Notifications.Instance.Dispatch("turns updated", turns.totalTurns - turns.turnsUsed);
            }
            

            PerformGameEndCheck();
        }

        void PerformGameEndCheck()
        {
            // Completing every objective wins even on the last turn, because it is checked before
            // the turn limit. Bonus example: with 4 turns left and PointsPerMoveLeft of 50, 200
            // points are added.
            if(objectives.All(o => o.completed))
            {
                int bonus = scoring.CompletedAllObjectives(turns.totalTurns - turns.turnsUsed);
                Notifications.Instance.Dispatch("score updated with new value", bonus);
                Notifications.Instance.Dispatch("Objectives Completed", null);
                gameOver = true;
            }
            else if(turns.GameOver())
            {
                if(objectives.All(o => o.completed))
                {
                    int bonus = scoring.CompletedAllObjectives(turns.totalTurns - turns.turnsUsed);
                    Notifications.Instance.Dispatch("score updated with new value", bonus);
                    Notifications.Instance.Dispatch("Objectives Completed", null);
                    gameOver = true;
                }
                else
                {
                    // Out of turns with objectives still open: the level ends as a loss.
                    gameOver = true;
                    SoundManager.Instance.PlaySound("outOfMoves_01");
                    Notifications.Instance.Dispatch("Out Of Turns", null);
                }
            }
        }

        IEnumerator PauseAfterAWhile(float delay)
        {
            yield return new WaitForSeconds(delay);
            Debug.Break();
        }

        public void IncrementTurns(int extraTurns)
        {
            turns.totalTurns += extraTurns;
            Notifications.Instance.Dispatch("turns updated", turns.totalTurns - turns.turnsUsed);
        }

        public int GetTurnsLeft()
        {
            return turns.totalTurns - turns.turnsUsed;
        }

        public int GetTurnsUsed()
        {
            return turns.turnsUsed;
        }

        public int GetStars()
        {
            return scoring.GetStarScore();
        }
        public float TimeSpent()
        {
            return Time.time - startAt;
        }

        
        public int GetPoints()
        {
            return scoring.GetPoints();
        }

        /// <summary>
        /// Raw size minus achieved for each objective, not clamped, in the same order as the
        /// objectives array.
        /// </summary>
        public int[] GetObjectivesLeft()
        {
            int[] res = new int[objectives.Length];
            for (int i = 0; i < res.Length; i++)
            {
                res[i] = objectives[i].size - objectives[i].achieved;
            }

            return res;
        }

        public int GetSpecialPiecesCreated()
        {
            return specialPiecesCreated;
        }

        /// <summary>
        /// Does nothing when no move has been recorded. Only objectives, points and turns used are
        /// restored; totalTurns, the special-piece tally and gameOver keep their current values.
        /// The whole array is dispatched, which ObjectivesView treats as a full rebuild of the bar.
        /// </summary>
        private void Undo(object payload)
        {
            if (savedObjectives.Count == 0)
            {
                return;
            }

            objectives = savedObjectives.Pop();

            scoring.SetPoints(savedScores.Pop());

            Notifications.Instance.Dispatch("Objective Updated", objectives);
            Notifications.Instance.Dispatch("score updated with new value", scoring.GetPoints());

            turns.turnsUsed = savedTurnsUsed.Pop();
            Notifications.Instance.Dispatch("turns updated", turns.totalTurns - turns.turnsUsed);
        }
    }
}
