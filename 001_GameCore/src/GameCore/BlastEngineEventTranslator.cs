/*
 * Turns the engine's per-step event lists into BlastEventCollection groups of events that belong
 * together. SortListOfEvents first calls FindMorphedTiles. That method flattens the non-idle
 * events from the steps before the first step holding a FALL_END, and records that step in the
 * static fallStartIndex. SortMorphsIntoCollection then groups those events by trigger source and
 * trigger type. SortTheRestOfTheEventsIntoCollection reads fallStartIndex to resume at the falling
 * steps, so the two calls must run in this order and every call shares that one field. The result
 * lists the morph groups first, followed by the fall, booster, shuffle, spawn and destroy groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static GameCore.BlastEngine;
using UnityEngine;

namespace GameCore
{
    /// <summary>
    /// 	Used for collecting 'players actions', or better put, putting events in groups that actually belong together
    /// </summary>
    public static class BlastEngineEventTranslator
    {
        /// <summary>
        /// Index of the first step that is read as falling. FindMorphedTiles writes it and
        /// SortTheRestOfTheEventsIntoCollection reads it, so it only holds a meaningful value
        /// between those two calls within one SortListOfEvents.
        /// </summary>
        static int fallStartIndex;

        /// <summary>
        /// Returns null rather than an empty list when there are no steps; otherwise it returns a
        /// list that may still be empty. The step lists passed in are modified, because IDLE events
        /// are removed from the falling steps.
        /// </summary>
        public static List<BlastEventCollection> SortListOfEvents(List<List<EventOut>> eventsToSort, Level level)
        {
            if (eventsToSort.Count == 0)
            {
                return null;
            }

            var eventsList = new List<BlastEventCollection>();

            var morphs = FindMorphedTiles(eventsToSort);
            eventsList.AddRange(SortMorphsIntoCollection(morphs));
            eventsList.AddRange(SortTheRestOfTheEventsIntoCollection(eventsToSort, level));

            return eventsList;
        }

        /// <summary>
        /// Logs each collection's event count, type, trigger and trigger coordinate, then each of
        /// its events. MORPH events show their previous and new tile types and their trigger, and
        /// other events show the index they swap with.
        /// </summary>
        static void DebugEventCollections(List<BlastEventCollection> eventCollection, Level level)
        {
            Debug.Log(" --- Events: " + eventCollection.Count);
            for (int j = 0; j < eventCollection.Count; j++)
            {
                Debug.Log("EVENT COUNT :" + eventCollection[j].eventsOut.Count + " ------------------------------------------- " + eventCollection[j].typeOf.ToString() + " " + eventCollection[j].triggerType + " " +
                          EngineUtility.StringedCombinedCoordinate(level.width, eventCollection[j].triggerIdx));

                for (int e = 0; e < eventCollection[j].eventsOut.Count; e++)
                {
                    if (eventCollection[j].eventsOut[e].type == (uint) EventType.MORPH)
                    {
                        Debug.Log("#" + e + " " + (EventType)eventCollection[j].eventsOut[e].type + " on idx " +
                                  EngineUtility.StringedCombinedCoordinate(level.width, (int)eventCollection[j].eventsOut[e].idx) + " from " + eventCollection[j].eventsOut[e].prev_tile_type + " to " + eventCollection[j].eventsOut[e].tile_type + ", trigger: " + (TriggerType)eventCollection[j].eventsOut[e].animation_hint + " at " + eventCollection[j].eventsOut[e].changed_by_idx);
                    }
                    else
                    {
                        Debug.Log("#" + e + " " + (EventType)eventCollection[j].eventsOut[e].type + " on idx " + EngineUtility.StringedCombinedCoordinate(level.width, (int)eventCollection[j].eventsOut[e].idx) + " with: " + EngineUtility.StringedCombinedCoordinate(level.width, (int)eventCollection[j].eventsOut[e].idx_swap_with));
                    }
                }
            }
        }

        /// <summary>
        /// Collects every non-IDLE event from the steps before the first step containing a
        /// FALL_END, keeping step order, and sets fallStartIndex to that step. Example: with four
        /// steps where step 2 is the first with a FALL_END, steps 0 and 1 are gathered and
        /// fallStartIndex becomes 2.
        /// </summary>
        static List<EventOut> FindMorphedTiles(List<List<EventOut>> eventsToSort)
        {
            var morphsResultList = new List<EventOut>();

            fallStartIndex = 0;
            bool foundEvent = false;
            for (int i = 0; i < eventsToSort.Count; i++)
            {
                //Break if we know we have all of the action to make

                if (eventsToSort[i].Any(x => x.type == (uint)EventType.FALL_END))
                {
                    fallStartIndex = i;
                    break;
                }

                foundEvent = true;

                for (int j = 0; j < eventsToSort[i].Count; j++)
                {
                    var eventOut = eventsToSort[i][j];

                    if (eventOut.type != (uint)EventType.IDLE)
                    {
                        morphsResultList.Add(eventOut);
                    }
                }
            }

            // Zero with foundEvent set means no step contained a FALL_END, so the whole input was
            // gathered here and the falling pass is skipped by pointing past the end. Zero without
            // foundEvent means step 0 already falls and nothing was gathered.
            if (fallStartIndex == 0 && foundEvent)
            {
                fallStartIndex = eventsToSort.Count;
            }

            return morphsResultList;
        }

        /// <summary>
        /// 	Explosions making bombs, saves those in a chain, or multiple booster explosions and makes new collections
        /// </summary>
        static List<BlastEventCollection> SortMorphsIntoCollection(List<EventOut> listOfMorphs)
        {
            // The first event always opens a collection, typed Booster when its trigger is a
            // booster and Destroy otherwise, and carrying that event's trigger type and source
            // index.
            List<BlastEventCollection> morphsResultList = new List<BlastEventCollection>();
            if (listOfMorphs.Count == 0)
            {
                return morphsResultList;
            }

            int idxOfCollection = 0;

            TranslatedEventType type = TranslatedEventType.Destroy;
            if (IsBoosterTriggered((TriggerType)listOfMorphs[0].animation_hint))
            {
                type = TranslatedEventType.Booster;
            }

            morphsResultList.Add(CreateNewCollection((TriggerType)listOfMorphs[0].animation_hint, type, (int)listOfMorphs [0].changed_by_idx));
            idxOfCollection = morphsResultList.Count - 1;

            morphsResultList[idxOfCollection].eventsOut = new List<EventOut>();
            morphsResultList[idxOfCollection].triggerType = (TriggerType) listOfMorphs [0].animation_hint;
            morphsResultList[idxOfCollection].triggerIdx = (int) listOfMorphs [0].changed_by_idx;

            morphsResultList[idxOfCollection].eventsOut.Add(listOfMorphs[0]);

            // idxOfCollection always points at the collection the previous event joined, so
            // TriggerSelf events, and events repeating the previous trigger and source, follow it
            // there.
            for (int i = 1; i < listOfMorphs.Count; i++)
            {
                bool found = false;

                //check with prev
                if (listOfMorphs[i].animation_hint == (uint)TriggerType.TriggerSelf)
                {
						found = true;
				} 
				else if (listOfMorphs[i].animation_hint == listOfMorphs[i - 1].animation_hint && listOfMorphs[i].changed_by_idx == listOfMorphs[i - 1].changed_by_idx)
				{
					found = true;
				}
				else
				{
					// Otherwise the event joins the first earlier collection whose first event has
					// the same source index; when either side is booster-triggered, the trigger
					// type must match as well. Example: a TriggerRow event from source 5 does not
					// join a group opened by a TriggerBombArea event from source 5, and gets its
					// own Booster collection.
					for (int j = 0; j < morphsResultList.Count; j++)
					{
						bool sameSource = (listOfMorphs[i].changed_by_idx == morphsResultList[j].eventsOut[0].changed_by_idx);
						bool involvesBooster = IsBoosterTriggered((TriggerType) listOfMorphs[i].animation_hint) || IsBoosterTriggered((TriggerType) morphsResultList[j].eventsOut[0].animation_hint);
						bool sameTriggerType = (listOfMorphs[i].animation_hint == morphsResultList[j].eventsOut[0].animation_hint);

						if ((!involvesBooster && sameSource) ||
						    (involvesBooster && sameSource && sameTriggerType))
						{
							idxOfCollection = j;
							found = true;
							break;
						}
					}	
				}

				// With no match a new collection is opened, and later events can also join it
				// through the search above.
				if (!found)
				{
					morphsResultList.Add(CreateNewCollection((TriggerType)listOfMorphs[i].animation_hint, IsBoosterTriggered((TriggerType)listOfMorphs[i].animation_hint) ? TranslatedEventType.Booster : TranslatedEventType.Destroy, (int)listOfMorphs[i].changed_by_idx));
					idxOfCollection = morphsResultList.Count - 1;
				}
				morphsResultList[idxOfCollection].eventsOut.Add(listOfMorphs[i]);
			}

			return morphsResultList;
		}

        /// <summary>
        /// Walks the steps from fallStartIndex, building up eventsCollection and closing it
        /// whenever an event marks a break. The closed group's type is decided by that breaking
        /// event, which then starts the next group. Whatever is gathered when the walk ends is
        /// split by type after the loop.
        /// </summary>
        static List<BlastEventCollection> SortTheRestOfTheEventsIntoCollection(List<List<EventOut>> eventsToSort, Level level)
        {
            List<BlastEventCollection> eventsOutList = new List<BlastEventCollection>();

            List<EventOut> eventsCollection = new List<EventOut>();

            //Start collecting from FALL_END, saving the MORPH-triggerSelf's for early in the Handling, because they stay on the same place.
            for (int i = fallStartIndex; i < eventsToSort.Count; i++)
            {
                // Removes IDLE events in place from the caller's lists, so the indexing below
                // within this step only sees real events.
                eventsToSort[i].RemoveAll(x => x.type == (uint)EventType.IDLE);

                for (int j = 0; j < eventsToSort[i].Count; j++)
                {
                    var type = TranslatedEventType.None;

                    // With nothing gathered there is nothing to close, so the first event of the
                    // pass, and the event after each break, is simply appended.
                    if (eventsCollection.Count > 0)
                    {
                        if (EngineUtility.IsPoopMorph(eventsToSort[i][j]))
                        {
							// A poop morph closes the gathered events as FallInside, taking its
							// trigger index from the step's first FALL_END, and emits every MORPH
							// of this step as one DestroyMidFall group.
							var fallEnds = eventsToSort[i].FindAll(x => x.type == (uint)EventType.FALL_END);
							var poops = eventsToSort[i].FindAll(x => x.type == (uint)EventType.MORPH);

							eventsOutList.Add(new BlastEventCollection{ eventsOut = eventsCollection, typeOf = TranslatedEventType.FallInside, triggerIdx = (int)fallEnds [0].changed_by_idx });
							eventsOutList.Add (new BlastEventCollection{ eventsOut = poops, typeOf = TranslatedEventType.DestroyMidFall, triggerIdx = (int)poops [0].changed_by_idx });

							eventsCollection = new List<EventOut>();
							// Skips the rest of the step except its last event. With five events j
							// becomes 3, the loop increment makes it 4, and that final event
							// starts the new group.
							j = eventsToSort[i].Count - 2;
							continue;
                        }

                        if (IsBoosterTriggered ((TriggerType) eventsToSort [i] [j].animation_hint))
                        {
                            type = TranslatedEventType.Booster;

                        }
                        else if (eventsToSort[i][j].animation_hint == (uint)TriggerType.Shuffle)
                        {
                            type = TranslatedEventType.Shuffle;
                        }
                        else if (EngineUtility.TestForSwapTop(eventsToSort[i][j].type, eventsCollection[eventsCollection.Count - 1].type, eventsToSort[i][j].idx, level.width))
                        {
                            type = TranslatedEventType.FallFromTop;
							eventsCollection.Add(eventsToSort[i][j]);
                        }
                        else if (eventsToSort[i][j].type == (uint)EventType.FALL_END &&
                                 eventsToSort[i][j].idx != EngineUtility.NearestUpwardsTileThatIsNotTransparent(level, (int) eventsCollection[eventsCollection.Count - 1].idx))
                        {
                            // A FALL_END at any index other than the nearest non-transparent tile
                            // above the last gathered event closes the group as FallInside.
                            type = TranslatedEventType.FallInside;
                        }
                    }

                    if (type != TranslatedEventType.None)
                    {
                        // The closed group takes its trigger type and index from its first event.
                        // A fresh list is then started so the emitted collection keeps its own
                        // events.
                        BlastEventCollection eventCollection = new BlastEventCollection();
                        eventCollection.eventsOut = eventsCollection;
                        eventCollection.typeOf = type;
                        eventCollection.triggerType = (TriggerType) eventsCollection[0].animation_hint;
                        eventCollection.triggerIdx = (int) eventsCollection [0].changed_by_idx;

                        eventsOutList.Add(eventCollection);

                        eventsCollection = new List<EventOut>();
                    }

                    if (type != TranslatedEventType.FallFromTop && type != TranslatedEventType.DestroyMidFall)
                    {
                        eventsCollection.Add(eventsToSort[i][j]);
                    }
                }
            }

            // Leftover events form the final groups. A leftover group led by a booster or shuffle
            // trigger is emitted whole and cleared, so the split below sees nothing. Otherwise
            // only its FALL_END and MORPH events are kept, as one FallInside group and one Spawn
            // or Destroy group.
            if (eventsCollection.Count > 0)
            {
                if (IsBoosterTriggered((TriggerType) eventsCollection[0].animation_hint))
                {
                    eventsOutList.Add(new BlastEventCollection {
                        eventsOut = new List<EventOut>(eventsCollection),
                        typeOf = TranslatedEventType.Booster,
                        triggerType = (TriggerType) eventsCollection[0].animation_hint
                    });
                    eventsCollection.Clear();
                }
                else if (eventsCollection[0].animation_hint == (uint)TriggerType.Shuffle)
                {
                    eventsOutList.Add(new BlastEventCollection {
                        eventsOut = new List<EventOut>(eventsCollection),
                        typeOf = TranslatedEventType.Shuffle,
                        triggerType = (TriggerType) eventsCollection[0].animation_hint
                    });
                    eventsCollection.Clear();
                }

                var fallEnds = eventsCollection.FindAll(x => x.type == (uint)EventType.FALL_END);
                var morphs = eventsCollection.FindAll(x => x.type == (uint)EventType.MORPH);

                if (fallEnds.Count > 0)
                    eventsOutList.Add(new BlastEventCollection { eventsOut = fallEnds, typeOf = TranslatedEventType.FallInside });
                
                if (morphs.Count > 0) {
                    // EVIL SPAWNDETECTOR
                    if (morphs.All(x => x.tile_type != 0)) {
                        eventsOutList.Add(new BlastEventCollection { eventsOut = morphs, typeOf = TranslatedEventType.Spawn });
                    } else {
                        eventsOutList.Add(new BlastEventCollection { eventsOut = morphs, typeOf = TranslatedEventType.Destroy });
                    }
                }
            }

            return eventsOutList;
        }

        /// <summary>
        /// Builds a collection with an empty event list and the given trigger, type and index.
        /// </summary>
        public static BlastEventCollection CreateNewCollection(TriggerType animationHint, TranslatedEventType type, int idx)
        {
            BlastEventCollection collection = new BlastEventCollection();
            collection.eventsOut = new List<EventOut>();
            collection.triggerType = animationHint;
            collection.typeOf = type;
            collection.triggerIdx = idx;

            return collection;
        }

        /// <summary>
        /// Returns true for exactly six triggers: the three bomb triggers, row, column and swap.
        /// Every other trigger, including TriggerSelf and Shuffle, counts as a non-booster.
        /// </summary>
        public static bool IsBoosterTriggered(TriggerType triggerType)
        {
            switch (triggerType)
            {
                case TriggerType.TriggerBombRow:
                case TriggerType.TriggerBombCol:
                case TriggerType.TriggerBombArea:
                case TriggerType.TriggerRow:
                case TriggerType.TriggerCol:
                case TriggerType.TriggerSwap:
                    return true;
                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// One translated group: its events in order, the translated type, and the trigger type and
    /// board index that caused it. The mid-fall pair and the trailing groups of the falling pass
    /// leave triggerType or triggerIdx at their defaults, so a zero there does not mean board index
    /// 0.
    /// </summary>
    public class BlastEventCollection
    {
        public List<EventOut> eventsOut;

        public TranslatedEventType typeOf;
        public TriggerType triggerType;
        public int triggerIdx;
    }
}
