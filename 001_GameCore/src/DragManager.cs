/*
 * Tracks which draggable objects each finger is moving. InputManager hands it each draggable under
 * a new touch through OnTouchDownHit, which starts the drag and stores a (draggable, finger) pair;
 * moves reach only pairs whose finger matches, and release stops and drops them. Independently,
 * every touch down, move and up is broadcast to the listener set whether or not anything was hit.
 * Draggable calls ForceRemoveDraggable when destroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DragManager
{
    #region Structures
    private struct DragKeyPair
    {
        public IDraggable Draggable;
        public int FingerID;

        public DragKeyPair(IDraggable dragable, int fingerId)
        {
            Draggable = dragable;
            FingerID = fingerId;
        }
    }
    #endregion

    #region Variables
    private InputListenerSet listeners;
    private List<DragKeyPair> activeDraggables = new List<DragKeyPair>();
    #endregion

    #region Contructor
    public DragManager(InputListenerSet listeners)
    {
        this.listeners = listeners;
    }
    #endregion

    #region Public
    public void OnTouchDown(TouchData touchData)
    {
        listeners.OnDragStart(touchData.ScreenPosition);
    }

    public void OnTouchUp(TouchData touchData, float deltaTime)
    {
        for(int i = activeDraggables.Count - 1; i >= 0; --i)
        {
            if(activeDraggables[i].FingerID == touchData.FingerID)
            {
                // A null entry only skips the stop call; the pair is removed either way.
                if(activeDraggables[i].Draggable != null)
                    activeDraggables[i].Draggable.OnDragStop(touchData, deltaTime);

                activeDraggables.RemoveAt(i);
            }
        }

        // Listeners hear the stop after every object dragged by this finger has been stopped.
        listeners.OnDragStop(touchData.ScreenPosition, deltaTime);
    }

    public void OnTouchDownHit(IDraggable draggable, TouchData touchData)
    {
        // A single-touch object already held by any finger ignores new fingers: with finger 0
        // dragging it, finger 1 landing on it gets no start and no pair, so its moves don't reach
        // it.
        if(draggable.IsSingleTouch)
        {
            foreach(DragKeyPair pair in activeDraggables)
            {
                if(pair.Draggable == draggable)
                {
                    return;
                }
            }
        }

        draggable.OnDragStart(touchData);
        activeDraggables.Add(new DragKeyPair(draggable, touchData.FingerID));
    }

    /// <summary>
    /// Same path as a real hit, single-touch check included, so code can attach a draggable to a
    /// finger that never touched it.
    /// </summary>
    public void ForceAddDraggable(IDraggable draggable, TouchData touchData)
    {
        OnTouchDownHit(draggable, touchData);
    }

    public void ForceRemoveDraggable(IDraggable draggable)
    {
        // First matching index or -1; the loop then removes every pair for this draggable across
        // all fingers, without calling OnDragStop.
        int index = activeDraggables.Exists(d => d.Draggable == draggable) ? activeDraggables.IndexOf(activeDraggables.First(d => d.Draggable == draggable)) : -1;

        while(index != -1)
        {
            activeDraggables.RemoveAt(index);
            index = activeDraggables.FindIndex(d => d.Draggable == draggable);
        }
    }

    public void OnTouchMoved(TouchData touchData, float deltaTime)
    {
        listeners.OnDrag(touchData.ScreenPosition, deltaTime);

        for (int i = activeDraggables.Count - 1; i >= 0; --i)
        {
            DragKeyPair pair = activeDraggables[i];

            if (pair.FingerID == touchData.FingerID)
            {
                pair.Draggable.OnDrag(touchData, deltaTime);
            }
        }
    }
    #endregion
}
