/*
 * Sizes and places the highlight mask that frames the part of the screen a tutorial step wants the
 * player to use. Each step payload enables positionable and draws, and the null end payload hides
 * it. With interaction defaults, the mask follows the step's advancement: the allowed booster
 * button, a board cell rectangle, the last accepted cell, or the objectives view for button steps.
 * Custom values frame an arbitrary board rectangle taken from OverlayData, and None leaves the
 * mask untouched.
 */
using static GameCore.BlastEngine;
using GameCore.Tutorial;
using MidaVel.Plugin.Backend;
using PVBackendLogic.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace GameCore.Tutorial.Views
{
    public class UIOverlay : MonoBehaviour, ITutorialDrawable
    {
        private TutorialDataStep step;

        [SerializeField] private Sprite boosterMask;
        [SerializeField] private Sprite boardMask;

        [SerializeField] private Image mask;

        [SerializeField] private RectTransform[] boosterButtons;

        [SerializeField] private RectTransform objectivesView;

        [SerializeField] public PlaceUIElementAtWorldPosition positionable;
        
        /// <summary>
        /// Supplies the board tiles, level width and boardScale used to turn cell ranges into world
        /// positions.
        /// </summary>
        [SerializeField] BoardView board;

        /// <summary>
        /// Mask size used when framing the single last-input cell instead of a computed rectangle.
        /// </summary>
        [SerializeField] private Vector2 originalSizeDelta;

        /// <summary>
        /// World-space shift added to every computed centre before the mask is placed.
        /// </summary>
        [SerializeField] private Vector3 offset;

        /// <summary>
        /// This object's own RectTransform; its sizeDelta converts viewport fractions into canvas
        /// units.
        /// </summary>
        private RectTransform canvas;

        private void OnEnable()
        {
            Notifications.Instance.Register(TutorialRunner.NotificationIds.NewTutorialStepSet, NewTutorialStepSet);

            // Fetched here so that canvas is set before any step notification reaches Draw.
            canvas = GetComponent<RectTransform>();
        }

        private void OnDisable()
        {
            Notifications.Instance.Unregister(TutorialRunner.NotificationIds.NewTutorialStepSet, NewTutorialStepSet);
        }

        private void NewTutorialStepSet(object payload)
        {
            if (payload is TutorialDataStep)
            {
                // positionable is shown for every step, including those whose overlay type is
                // None.
                positionable.gameObject.SetActive(true);
                step = payload as TutorialDataStep;
                Draw(step);
            }
            else
            {
                step = null;
                positionable.gameObject.SetActive(false);
            }
        }

        public void Draw(TutorialDataStep step)
        {
            OverlayType overlayType = step.overlayData.overlayType;
            switch (overlayType)
            {
                case OverlayType.UseInteractionDefaults:
                    TutorialAdvancements advancements = step.advancementType;
                    
                    RectTransform rect = mask.GetComponent<RectTransform>();
                    switch (advancements)
                    {
                        case TutorialAdvancements.ActivateBooster:
                            // Uses the same allowedBoosterIndex that TutorialRunner checks, so the
                            // framed button is the one the step accepts.
                            rect.position = boosterButtons[step.allowedBoosterIndex].position;
                            rect.sizeDelta = boosterButtons[step.allowedBoosterIndex].sizeDelta;
                            
                            break;
                        
                        case TutorialAdvancements.BoardInteraction:
                            if (!step.boardActions.useLatestBoardInput)
                            {
                                // Ranges are inclusive, so xMin 1 and xMax 3 give 3 columns.
                                int pieceStepY = step.boardActions.yMax - step.boardActions.yMin + 1;
                                int pieceStepX = step.boardActions.xMax - step.boardActions.xMin + 1;
                                
                                
                                Vector3 middleOfPiece = Vector3.zero;
                                // Sums the world positions of every piece in the rectangle;
                                // dividing by the cell count gives their average, which is the
                                // rectangle's centre.
                                for (int j = step.boardActions.xMin; j <= step.boardActions.xMax; j++)
                                {
                                    for (int k = step.boardActions.yMin; k <= step.boardActions.yMax; k++)
                                    {
                                        var pos = EngineUtility.PositionToIndex(new Vector3(j, -k), board.Board.level.width);
                                        var piece = board.Board.tiles[pos] as Piece;
                                        middleOfPiece += piece.gameObject.transform.position;
                                    }
                                }
                                middleOfPiece /= pieceStepY * pieceStepX;
                                middleOfPiece += offset;
                                
                                float wi = pieceStepX;
                                // Width is the column count in world units, while height is the
                                // row count times boardScale. With 3 columns, 2 rows and
                                // boardScale 0.5, wi is 3 and he is 1, so the corners lie 1.5 and
                                // 0.5 away from the centre.
                                float he = pieceStepY * board.AnimationData.boardScale;

                                Vector3 a1 = middleOfPiece - new Vector3(wi / 2, he / 2f);
                                Vector3 a2 = middleOfPiece + new Vector3(wi / 2f, he / 2);

                                // Corners go to viewport fractions and are then scaled by the
                                // canvas size; corners at (0.2, 0.4) and (0.6, 0.5) on a 1000 by
                                // 2000 canvas give a mask of 400 by 200.
                                a1 = Camera.main.WorldToViewportPoint(a1);
                                a2 = Camera.main.WorldToViewportPoint(a2);

                                a1 = new Vector2(a1.x * canvas.sizeDelta.x, a1.y * canvas.sizeDelta.y);
                                a2 = new Vector2(a2.x * canvas.sizeDelta.x, a2.y * canvas.sizeDelta.y);
                                
                                // Only the size is set on the mask; its placement comes from
                                // moving positionable to the centre.
                                rect.sizeDelta = a2 - a1;
                                positionable.MoveToClickPoint(middleOfPiece);
                            }
                            else
                            {
                                Vector3 middleOfPiece = Vector3.zero;
                                // Frames the last accepted cell from TutorialRunner at the fixed
                                // originalSizeDelta instead of computing a size.
                                var pos = EngineUtility.PositionToIndex(new Vector3(TutorialRunner.latestProcessedInput[0], -TutorialRunner.latestProcessedInput[1]), board.Board.level.width);
                                var piece = board.Board.tiles[pos] as Piece;
                                middleOfPiece = piece.gameObject.transform.position;
                                middleOfPiece += offset;

                                
                                rect.sizeDelta = new Vector2(originalSizeDelta.x, originalSizeDelta.y);
                                positionable.MoveToClickPoint(middleOfPiece);
                            }
                            break;
                        
                        case TutorialAdvancements.Button:
                            // Button steps frame the objectives view when asked, and otherwise
                            // shrink the mask to zero size.
                            if (step.button.showObjectivesView)
                            {
                                rect.position = objectivesView.position;
                                rect.sizeDelta = objectivesView.sizeDelta;
                            }
                            else
                            {
                                rect.sizeDelta = Vector2.zero;
                            }
                            
                            break;
                    }
                    break;
                
                // Same centre and size computation as the board case, but over the OverlayData
                // rectangle and regardless of the step's advancement type.
                case OverlayType.CustomValues:
                    RectTransform r = mask.GetComponent<RectTransform>();
                    
                    int pieceStepY2 = step.overlayData.yMax - step.overlayData.yMin + 1;
                    int pieceStepX2 = step.overlayData.xMax - step.overlayData.xMin + 1;

                    Vector3 middleOfPiece2 = Vector3.zero;
                    for (int j = step.overlayData.xMin; j <= step.overlayData.xMax; j++)
                    {
                        for (int k = step.overlayData.yMin; k <= step.overlayData.yMax; k++)
                        {
                            var pos = EngineUtility.PositionToIndex(new Vector3(j, -k), board.Board.level.width);
                            var piece = board.Board.tiles[pos] as Piece;
                            middleOfPiece2 += piece.gameObject.transform.position;
                        }    
                    }
                    middleOfPiece2 /= pieceStepY2 * pieceStepX2;
                    middleOfPiece2 += offset;

                    float w = pieceStepX2;
                    float h = pieceStepY2 * board.AnimationData.boardScale;

                    Vector3 aa1 = middleOfPiece2 - new Vector3(w / 2f, h / 2f);
                    Vector3 aa2 = middleOfPiece2 + new Vector3(w / 2f, h / 2f);

                    aa1 = Camera.main.WorldToViewportPoint(aa1);
                    aa2 = Camera.main.WorldToViewportPoint(aa2);

                    aa1 = new Vector2(aa1.x * canvas.sizeDelta.x, aa1.y * canvas.sizeDelta.y);
                    aa2 = new Vector2(aa2.x * canvas.sizeDelta.x, aa2.y * canvas.sizeDelta.y);
                                
                    r.sizeDelta = aa2 - aa1;

                    positionable.MoveToClickPoint(middleOfPiece2);
                    
                    break;
                
                // Leaves the mask at whatever the previous step set.
                case OverlayType.None:
                    break;
            }
        }
    }
}
