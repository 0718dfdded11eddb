/*
 * Drives a native engine loaded from the blast_engine library through P/Invoke, turning player
 * inputs into batches of engine output events. StartEngineWithLevel must run first to store the
 * Level and initialise the native side. Inputs wait in tapQueue, and isRunningEngine allows only
 * one EventQueueRun coroutine at a time. That coroutine puts the event, ticks the engine and reads
 * output slots until an empty one, repeating ticks across frames until slot 0 stays empty. It then
 * groups the events through BlastEngineEventTranslator and dispatches them with Notifications. The
 * shared ei and eo fields are the buffers that the native calls read or fill.
 */
using GameCore;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using MidaVel.Plugin.Backend;
using MidaVel.Plugin.Events;
using UnityEngine;

#pragma warning disable CS0219
namespace GameCore
{
    public class BlastEngine : MonoBehaviour
    {
        /// <summary>
        /// Sequential, 1-byte-packed layout so the struct matches the native input record field for
        /// field: the event type, then the cell index.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct EventIn
        {
            public uint type;
            public uint idx;
        }

        /// <summary>
        /// Sent as uint, with none = 0 through max = 10; nothing is an alias of none.
        /// </summary>
        public enum EventInType
        {
            none,
            tap,
            shuriken,
            katana,
            wrecking_ball,
            drill,
            undo,
            shuffle,
            spawn,
            inspector,
            max,
            nothing = none
        }

        /// <summary>
        /// Output record filled by GetEvent; type 0 marks an empty slot and ends a read.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct EventOut
        {
            public uint type;
            public uint idx;
            public uint idx_swap_with;
            public uint direction; // Swap
            public uint prev_cell_overlay;
            public uint prev_tile_type;
            public uint prev_tile_cover;
            public uint cell_overlay;
            public uint tile_type;
            public uint tile_cover;
            public uint animation_hint;
            public uint changed_by_idx;
        }

        /// <summary>
        /// Meanings of EventOut.type values: 0 none, 1 morph, 2 swap.
        /// </summary>
        public enum EventType
        {
            none,
            morph,
            swap,
            max
        }

        public enum FourWayDirection
        {
            up,
            down,
            left,
            right,
            none,
        }

        /// <summary>
        /// Number of native ticks run per rendered frame while events are still being produced.
        /// </summary>
        private int EVENTTICKSPERFRAME = 20;

        /// <summary>
        /// Native entry points; these managed signatures and struct layouts must match the
        /// library's exports exactly.
        /// </summary>
        [DllImport("blast_engine")]
        public static extern void Initialize(
            uint size_x,
            uint size_y,
            uint[,] level,
            uint allowed_tiles_size,
            uint[] allowed_tiles
            );

        [DllImport("blast_engine")]
        public static extern void Set(uint idx, uint tile_cover, uint tile_type);

        [DllImport("blast_engine")]
        public static extern void PutEvent(ref EventIn e);

        [DllImport("blast_engine")]
        public static extern void Tick();

        [DllImport("blast_engine")]
        public static extern void Get(uint idx, uint tile_cover, uint tile_type);

        [DllImport("blast_engine")]
        public static extern void GetEvent(ref EventOut e, uint i);

        [DllImport("blast_engine")]
        public static extern void Shutdown();

        /// <summary>
        /// Used when the level has no selectedColors list.
        /// </summary>
        private uint[] defaultAllowedColors = { 1, 2, 3, 4, 5, 6 };

        /// <summary>
        /// Reused buffers: ei is written before each PutEvent, and eo is overwritten by every
        /// GetEvent call, including the one in isEventsOutQueueEmpty.
        /// </summary>
        public EventIn ei;
        public EventOut eo;

        private Level level;
        private uint[,] singleLevelArray;

        private void OnApplicationQuit()
        {
            Shutdown();
        }
        public void Dispose() { Shutdown(); }


        /// <summary>
        /// Must run before any input is processed, because the queue run reads level.width and
        /// level.height.
        /// </summary>
        public void StartEngineWithLevel(Level level)
        {
            this.level = level;
            this.singleLevelArray = EngineUtility.Level2DTo1D(level);
            uint[] allowedColors = (level.selectedColors == null) ? defaultAllowedColors : level.selectedColors.ToArray();
            Initialize((uint)level.width, (uint)level.height, singleLevelArray, (uint)allowedColors.Length, allowedColors);

        }

        public void SetTile(uint idx, uint tile_cover, uint tile_type)
        {
            Set(idx, tile_cover, tile_type);
        }


        /// <summary>
        /// Ignored until a level is set, or when indeces is null; indeces[0] is x and indeces[1] is
        /// y, converted to an index with the level width.
        /// </summary>
        public void OnInput(int[] indeces, uint EventInputType)
        {
            if (level != null)
            {
                if (indeces != null)
                {
                    int x = indeces[0];
                    int y = indeces[1];
                    int idx = EngineUtility.Coordinate2DTo1D(level.width, x, y);

                    AddToQueue(idx, EventInputType);
                }
            }
        }

        /// <summary>
        /// Always sends a tap, without checking whether a level is set.
        /// </summary>
        public void OnInput(int index)
        {
            AddToQueue(index, (uint)EventInType.tap);
        }

        private void AddToQueue(int idx, uint eventInType)
        {
            var inputEvent = new InEventObject
            {
                idx = idx,
                type = eventInType
            };

            tapQueue.Enqueue(inputEvent);
            TryStartQueue();
        }

        /// <summary>
        /// Unity runs a coroutine synchronously up to its first yield, so EventQueueRun sets
        /// isRunningEngine before StartCoroutine returns, and a second input in the same frame is
        /// only queued.
        /// </summary>
        private void TryStartQueue()
        {
            if (!isRunningEngine && tapQueue.Count > 0)
            {
                StartCoroutine(EventQueueRun(tapQueue.Dequeue()));
            }
        }

        private bool isRunningEngine = false;

        /// <summary>
        /// Payload of the EngineEventsDone notification: events holds the translated, grouped form
        /// and rawEvents the flat list in read order.
        /// </summary>
        public class EventData
        {
            public int idxTapped;
            public List<BlastEventCollection> events; //Post events
            public List<EventOut> rawEvents; //Pre Events
            public Level level;
            public EventInType inputType;
        };

        private struct InEventObject
        {
            public int idx;
            public uint type;
        }
        private Queue<InEventObject> tapQueue = new Queue<InEventObject>();

        private IEnumerator EventQueueRun(InEventObject obj)
        {
            ei.type = obj.type;
            ei.idx = (uint)obj.idx;

            isRunningEngine = true;
            Notifications.Instance.Dispatch("Engine Started Running Event", obj);
            // The event is queued on the native side, then one Tick produces the first batch.
            PutEvent(ref ei);
            var nested_eventlists = new List<List<EventOut>>(1);
            var singleEventList = new List<EventOut>(1);
            Tick();
            var events = new List<EventOut>(1);

            // Slots are read from 0 upward; reading stops at the first empty slot or after width *
            // height slots.
            for (uint i = 0; i < (level.width * level.height); i++)
            {
                GetEvent(ref eo, i);
                if (eo.type != 0)
                {
                    events.Add(eo);
                    singleEventList.Add(eo);
                }
                // Checks the eo just fetched.
                if (IsEventOutNone(i)) break;
            }
            nested_eventlists.Add(events);
            events = new List<EventOut>(1);
            // Each frame runs EVENTTICKSPERFRAME ticks and then yields; the loop ends once slot 0
            // is empty after a frame's ticks. For example, a chain that settles after 3 ticks
            // still runs all 20 ticks of that frame, and the later ticks only add empty lists.
            do
            {
                for (int i = 0; i < EVENTTICKSPERFRAME; i++)
                {
                    Tick();
                    // The list added here is the one filled by the previous tick; the last tick's
                    // list is added after the loop, so one list per tick is kept in order.
                    nested_eventlists.Add(events);
                    events = new List<EventOut>(1);
                    for (uint j = 0; j < (level.width * level.height); j++)
                    {
                        GetEvent(ref eo, j);
                        if (eo.type != 0)
                        {
                            events.Add(eo);
                            singleEventList.Add(eo);
                        }
                        if (IsEventOutNone(j)) break;
                    }
                }
                yield return new WaitForEndOfFrame();
            } while (!isEventsOutQueueEmpty());
            nested_eventlists.Add(events);
            // Empty per-tick lists are removed back to front so the remaining indices stay valid.
            for (int i = nested_eventlists.Count - 1; i >= 0; i--)
            {
                if (nested_eventlists[i] == null || nested_eventlists[i].Count == 0)
                    nested_eventlists.RemoveAt(i);
            }

            var eventData = new EventData
            {
                idxTapped = obj.idx,
                events = BlastEngineEventTranslator.SortListOfEvents(nested_eventlists, level),
                rawEvents = singleEventList,
                level = level,
                inputType = (EventInType)obj.type
            };

            // Cleared before the notifications, so input queued during them waits, and
            // TryStartQueue then starts the next queued event.
            isRunningEngine = false;
            // Any input type above tap counts as a booster, undo included, so undo sends both
            // BoosterUsed and UndoUsed.
            if (obj.type > (int)EventInType.tap)
            {
                Notifications.Instance.Dispatch("BoosterUsed", (EventInType)obj.type);
            }
            if (obj.type == (int)EventInType.undo)
                Notifications.Instance.Dispatch("UndoUsed");
            Notifications.Instance.Dispatch("EngineEventsDone", eventData);
            TryStartQueue();
        }

        public void EndGameInput(int index)
        {
            StartCoroutine(EndGameQueueRun(index, (uint)EventInType.tap));
        }

        /// <summary>
        /// Runs outside the queue and the isRunningEngine flag: one tap, one tick, then one read of
        /// the output slots, including the terminating empty slot.
        /// </summary>
        private IEnumerator EndGameQueueRun(int idx, uint eventInType)
        {
            Debug.Log("event in " + (EventInType)eventInType);
            ei.type = eventInType;
            ei.idx = (uint)idx;

            PutEvent(ref ei);
            var nested_eventlists = new List<List<EventOut>>(1);
            var singleEventList = new List<EventOut>(1);
            Tick();
            var events = new List<EventOut>(1);

            for (uint i = 0; i < (level.width * level.height); i++)
            {
                GetEvent(ref eo, i);
                events.Add(eo);
                singleEventList.Add(eo);
                if (IsEventOutNone(i)) break;
            }
            yield return null;
        }

        /// <summary>
        /// Reads slot 0 into eo; type 0 means the engine has no further output events.
        /// </summary>
        bool isEventsOutQueueEmpty()
        {
            GetEvent(ref eo, 0);
            if (eo.type == 0)
                return true;
            else
                return false;
        }

        bool IsEventOutNone(uint i)
        {
            switch (eo.type)
            {
                case 0: //None
                    return true;
                default:
                    break;
            }
            return false;
        }
    }
}
