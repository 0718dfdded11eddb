/*
 * Turns the engine's destroy-event collections into reactions chosen by each collection's trigger
 * type, then runs them in order. Booster triggers produce nothing. A match spawns a power piece if
 * any resulting tile is a power piece; otherwise it gets the basic removal. Combination triggers
 * first pull their center events into `CombinePowerPieces` and strip them from the collection. The
 * rocket-acorn, bomb-acorn and acorn-acorn triggers also consume every later collection and end
 * the loop early.
 */
using System.Collections;
using System.Collections.Generic;
using static GameCore.BlastEngine;
using UnityEngine;

namespace GameCore
{
    public class RemoveTiles : Reaction
    {
        public List<BlastEventCollection> removeLists = new List<BlastEventCollection>();
        public int tapIdx;
        public override IEnumerator DoExecute(IBoardView boardView)
        {
            var removes = new List<Reaction>();
            
            for (int i = 0; i < removeLists.Count; i++)
            {
                switch (removeLists[i].triggerType)
                {
                    // Booster triggers add no reaction here.
                    case TriggerType.booster_shuriken:
                    case TriggerType.booster_katana:
                    case TriggerType.booster_wrecking_ball:
                    case TriggerType.booster_drill:
                        break;
                    case TriggerType.match:
                        // `tile_type` is the type after the event, so a match that leaves a power
                        // piece becomes `SpawnPowerup`.
                        if (removeLists[i].eventsOut.Exists(x => PieceHelper.IsPowerPiece((int)x.tile_type)))
                        {
                            removes.Add(new SpawnPowerup
                            {
                                destroyeds = removeLists[i]
                            });
                        }
                        else
                        {
                            removes.Add(new RemoveBasic
                            {
                                destroyedEvents = removeLists[i]
                            });
                        }
                        break;
                    case TriggerType.rocket_horizontal:
                    case TriggerType.rocket_vertical:
                        // Only the event list is passed, so `RemoveArrow` finds the arrow from the
                        // first event.
                        removes.Add(new RemoveArrow
                        {
                            destroyedEvents = removeLists[i].eventsOut
                        });
                        break;
                    case TriggerType.bomb:
                        removes.Add(new RemoveBomb
                        {
                            destroyedEvents = removeLists[i],
                            centerIdx = (int)removeLists[i].eventsOut[0].idx
                        });
                        break;
                    case TriggerType.acorn_color_0:
                    case TriggerType.acorn_color_1:
                    case TriggerType.acorn_color_2:
                    case TriggerType.acorn_color_3:
                    case TriggerType.acorn_color_4:
                    case TriggerType.acorn_color_5:
                        removes.Add(new RemoveAcorn
                        {
                            destroyedEvents = removeLists[i]
                        });
                        
                        break;
                    case TriggerType.crossrocket:
                        // Every event hinted as a cross-rocket center goes to the combine step and
                        // is then removed from the collection. The first one gives `centerIdx`, so
                        // at least one must exist or indexing throws.
                        var rocketCenter1 = removeLists[i].eventsOut.FindAll(x => x.animation_hint == (uint)TriggerType.crossrocket);
                        removes.Add(new CombinePowerPieces{combinedTileEvents = rocketCenter1});
                        for (int j = 0; j < rocketCenter1.Count; j++)
                        {
                            removeLists[i].eventsOut.Remove(rocketCenter1[j]);
                        }

                        removes.Add(new RemoveCrossrocket
                        {
                            destroyeds = removeLists[i],
                            centerIdx = (int)rocketCenter1[0].idx
                        });
                        break;
                    case TriggerType.rocket_bomb:
                        // Same pattern as the cross-rocket: all hinted centers are combined and
                        // removed, and the first sets `centerIdx`.
                        var rocketCenter2 = removeLists[i].eventsOut.FindAll(x => x.animation_hint == (uint)TriggerType.rocket_bomb);
                        removes.Add(new CombinePowerPieces{combinedTileEvents = rocketCenter2});
                        for (int j = 0; j < rocketCenter2.Count; j++)
                        {
                            removeLists[i].eventsOut.Remove(rocketCenter2[j]);
                        }
                        removes.Add(new RemoveBombRocket
                        {
                            destroyeds = removeLists[i],
                            centerIdx = (int)rocketCenter2[0].idx
                        });

                        break;
                    case TriggerType.megabomb:
                        var megaBombCenter = removeLists[i].eventsOut.FindAll(x => x.animation_hint == (uint)TriggerType.megabomb);
                        // Keeps only the leading run of hinted events whose previous type was a
                        // power piece. Example: previous types [power, power, basic, power] keep
                        // the first two.
                        for (int j = 0; j < megaBombCenter.Count; j++)
                        {
                            if (!PieceHelper.IsPowerPiece((int)megaBombCenter[j].prev_tile_type))
                            {
                                megaBombCenter.RemoveRange(j, megaBombCenter.Count - j);
                                break;
                            }
                        }
                        removes.Add(new CombinePowerPieces{combinedTileEvents = megaBombCenter, removePowerPieceOnceDone = false});
                        // Starting at 1 leaves the first center in the collection and strips only
                        // the others.
                        for (int j = 1; j < megaBombCenter.Count; j++)
                        {
                            removeLists[i].eventsOut.Remove(megaBombCenter[j]);
                        }

                        // The big bomb reuses `RemoveBomb` with the first kept center as its
                        // center.
                        removes.Add(new RemoveBomb
                        {
                            destroyedEvents = removeLists[i],
                            centerIdx = (int)megaBombCenter[0].idx,
                            big = true
                        });
                        break;
                    case TriggerType.rocket_acorn:
                        var arrowCenter0 = removeLists[i].eventsOut.FindAll(x => x.animation_hint == (uint)TriggerType.rocket_acorn);
                        removes.Add(new CombinePowerPieces{combinedTileEvents = arrowCenter0, removePowerPieceOnceDone = true});
                        
                        // All hinted centers go to the combine step, but only those after the
                        // first are stripped from the collection.
                        for (int j = 1; j < arrowCenter0.Count; j++)
                        {
                            removeLists[i].eventsOut.Remove(arrowCenter0[j]);
                        }
                        var morphListArrow = new List<MorphSingle>();
                        // Every remaining event after the first becomes a waiting `MorphSingle`,
                        // handed to the acorn as its trail-finished morphs.
                        for (int j = 1; j < removeLists[i].eventsOut.Count; j++)
                        {
                            var newEvent = new MorphSingle{ev = removeLists[i].eventsOut[j], shouldWait = true};
                            morphListArrow.Add(newEvent);
                        }
                        removes.Add(new RemoveAcorn
                        {
                            destroyedEvents = removeLists[i],
                            remove = false,
                            morphsOnTrailFinished = morphListArrow
                        });
                        var bigArrows = new ReactionCollection();
                        // All later collections become rocket reactions, grouped with 0.1 s
                        // between them.
                        for (int j = i + 1; j < removeLists.Count; j ++)
                        {
                            bigArrows.Add(new RemoveArrow {destroyedEvents = removeLists[j].eventsOut});
                        }
                        bigArrows.delayBetween = 0.1f;
                        removes.Add(bigArrows);
                        
                        // Setting i to Count ends the outer loop, because the later collections
                        // were already consumed above.
                        i = removeLists.Count;
                        break;
                    
                    case TriggerType.bomb_acorn:
                        // Same as the rocket-acorn case, but the later collections become bombs.
                        var center = removeLists[i].eventsOut.FindAll(x => x.animation_hint == (uint)TriggerType.bomb_acorn);
                        removes.Add(new CombinePowerPieces{combinedTileEvents = center});
                        for (int j = 1; j < center.Count; j++)
                        {
                            removeLists[i].eventsOut.Remove(center[j]);
                        }
                        var morphList = new List<MorphSingle>();
                        for (int j = 1; j < removeLists[i].eventsOut.Count; j++)
                        {
                            var newEvent = new MorphSingle{ev = removeLists[i].eventsOut[j], shouldWait = true};
                            morphList.Add(newEvent);
                        }
                        removes.Add(new RemoveAcorn
                        {
                            destroyedEvents = removeLists[i],
                            remove = false,
                            morphsOnTrailFinished = morphList
                        });
                        var bombs = new ReactionCollection();
                        for (int j = i + 1; j < removeLists.Count; j ++)
                        {
                            // Each later bomb is centered on its collection's first event; the
                            // group uses 0.02 s between bombs.
                            bombs.Add(new RemoveBomb {destroyedEvents = removeLists[j], centerIdx = (int)removeLists[j].eventsOut[0].idx});
                        }
                        bombs.delayBetween = 0.02f;
                        removes.Add(bombs);
                        
                        i = removeLists.Count;
                        break;
                    
                    case TriggerType.acorn_acorn:
                        var acornAcornCenters = removeLists[i].eventsOut.FindAll(x => x.animation_hint == (uint)TriggerType.acorn_acorn);
                        // Truncates at the first hinted event whose previous type was not a power
                        // piece, as in the mega-bomb case.
                        for (int j = 0; j < acornAcornCenters.Count; j++)
                        {
                            if (!PieceHelper.IsPowerPiece((int)acornAcornCenters[j].prev_tile_type))
                            {
                                acornAcornCenters.RemoveRange(j, acornAcornCenters.Count - j);
                                break;
                            }
                        }
                        removes.Add(new CombinePowerPieces{combinedTileEvents = acornAcornCenters, removePowerPieceOnceDone = false});
                        for (int j = 1; j < acornAcornCenters.Count; j++)
                        {
                            removeLists[i].eventsOut.Remove(acornAcornCenters[j]);
                        }

                        // `RemoveAcornAll` receives the whole list of collections, not just this
                        // one, with the acorn index taken from this collection's `triggerIdx`.
                        removes.Add(new RemoveAcornAll()
                        {
                            destroyedEvents = removeLists, 
                            acornIdx = removeLists[i].triggerIdx
                        });

                        // Ends the loop, since `RemoveAcornAll` already holds every collection.
                        i = removeLists.Count;

                        break;
                    
                    default:
                        removes.Add(new RemoveBasic
                        {
                            destroyedEvents = removeLists[i]
                        });
                        break;
                }
            }

            // Each reaction's routine is yielded in list order. Under a runner that nests yielded
            // enumerators, as Unity coroutines do, each finishes before the next starts.
            for (int i = 0; i < removes.Count; i++)
            {
                yield return removes[i].DoExecute(boardView);
            }
        }

    }
}
