/*
 * Tracks which holdable objects each finger is over, so they get enter and exit as the finger
 * slides on and off. Each moved or stationary frame InputManager calls OnTouchMoveStart, then
 * OnTouchMovedHit for each holdable under the finger, then OnTouchMoveEnd; holdables active for
 * that finger but not seen in the pass get OnTouchExit. A press enters holdables directly and
 * release exits all of that finger's ones.
 */
using System.Collections.Generic;
using UnityEngine;

public class HoldManager
{
    #region Structures
    private struct HoldKeyPair
    {
        public IHoldable holdable;
        public int fingerId;

        public HoldKeyPair(IHoldable holdable, int fingerId)
        {
            this.holdable = holdable;
            this.fingerId = fingerId;
        }
    }
    #endregion

    #region Variables
    private InputListenerSet listeners;
    /// <summary>
    /// Holdables hit during the current pass for one touch; cleared at the start of each pass.
    /// </summary>
    private List<IHoldable> currentHoldables = new List<IHoldable>();
    private List<HoldKeyPair> activeHoldables = new List<HoldKeyPair>();
    #endregion

    #region Contructor
    public HoldManager(InputListenerSet listeners)
    {
        this.listeners = listeners;
    }
    #endregion

    #region Public
    public void OnTouchDown(TouchData touchData)
    {
        listeners.OnHoldStarted(touchData);
    }

    public void OnTouchUp(TouchData touchData)
    {
        for (int i = activeHoldables.Count - 1; i >= 0; --i)
        {
            if (activeHoldables[i].fingerId == touchData.FingerID)
            {
                activeHoldables[i].holdable.OnTouchExit(touchData);
                activeHoldables.RemoveAt(i);
            }
        }
    }

    public void OnTouchDownHit(IHoldable holdable, TouchData touchData)
    {
        holdable.OnTouchEnter(touchData);
        activeHoldables.Add(new HoldKeyPair(holdable, touchData.FingerID));
    }

    public void OnTouchMoveStart(TouchData touchData)
    {
        listeners.OnHold(touchData);
        currentHoldables.Clear();
    }

    public void OnTouchMoveEnd(TouchData touchData)
    {
        for (int i = activeHoldables.Count - 1; i >= 0; --i)
        {
            // Example: finger 3 slides from A onto B; A wasn't seen this pass so it exits, while B
            // was entered in OnTouchMovedHit.
            if (!currentHoldables.Contains(activeHoldables[i].holdable) && activeHoldables[i].fingerId == touchData.FingerID)
            {
                activeHoldables[i].holdable.OnTouchExit(touchData);
                activeHoldables.RemoveAt(i);
            }
        }
    }

    public void OnTouchMovedHit(IHoldable holdable, TouchData touchData)
    {
        if (holdable != null)
        {
            currentHoldables.Add(holdable);

            // Struct equality keeps enter to once per (holdable, finger) while the finger stays on
            // it.
            if (!activeHoldables.Contains(new HoldKeyPair(holdable, touchData.FingerID)))
            {
                holdable.OnTouchEnter(touchData);
                activeHoldables.Add(new HoldKeyPair(holdable, touchData.FingerID));
            }
        }
    }
    #endregion
}
