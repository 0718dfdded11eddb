/*
 * The listeners of the input managers, shared as one asset: each call goes to every listener of
 * its kind that has been added.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A ScriptableObject asset, so every component holding a reference to the same asset shares these
/// lists: a listener added through one component is called by dispatches sent from another.
/// </summary>
public class InputListenerSet : ScriptableObject
{
    /// <summary>
    /// These are private and not marked SerializeField, so Unity does not save them with the asset;
    /// they hold only the listeners added while the game runs.
    /// </summary>
    List<IClickListener> clickListeners = new List<IClickListener>();
    List<IDragListener> dragListeners = new List<IDragListener>();
    List<IHoldListener> holdListeners = new List<IHoldListener>();
    List<IMultiTouchListener> multiTouchListeners = new List<IMultiTouchListener>();

    /// <summary>
    /// There is no duplicate check, so a listener added twice is called twice per event, and each
    /// Remove takes out one occurrence.
    /// </summary>
    public void AddListener(IClickListener listener) { clickListeners.Add(listener); }
    public void AddListener(IDragListener listener) { dragListeners.Add(listener); }
    public void AddListener(IHoldListener listener) { holdListeners.Add(listener); }
    public void AddListener(IMultiTouchListener listener) { multiTouchListeners.Add(listener); }
    public void RemoveListener(IClickListener listener) { clickListeners.Remove(listener); }
    public void RemoveListener(IDragListener listener) { dragListeners.Remove(listener); }
    public void RemoveListener(IHoldListener listener) { holdListeners.Remove(listener); }
    public void RemoveListener(IMultiTouchListener listener) { multiTouchListeners.Remove(listener); }

    /// <summary>
    /// ForEach calls the listeners in the order they were added, and an exception from one of them
    /// stops the later ones from being called.
    /// </summary>
    public void OnClickDown(TouchData touchData) { clickListeners.ForEach(l => l.OnClickDown(touchData)); }
    public void OnClickUp(TouchData touchData) { clickListeners.ForEach(l => l.OnClickUp(touchData)); }
    /// <summary>
    /// Drag listeners get only the screen position, not the TouchData.
    /// </summary>
    public void OnDragStart(Vector3 screenPosition) { dragListeners.ForEach(l => l.OnDragStart(screenPosition)); }
    public void OnDrag(Vector3 screenPosition, float deltaTime) { dragListeners.ForEach(l => l.OnDrag(screenPosition, deltaTime)); }
    public void OnDragStop(Vector3 screenPosition, float deltaTime) { dragListeners.ForEach(l => l.OnDragStop(screenPosition, deltaTime)); }
    public void OnHoldStarted(TouchData touchData) { holdListeners.ForEach(l => l.OnHoldStarted(touchData)); }
    public void OnHold(TouchData touchData) { holdListeners.ForEach(l => l.OnHold(touchData)); }
    public void OnMultiTouchDown(int touchCount) { multiTouchListeners.ForEach(l => l.OnMultiTouchDown(touchCount)); }
    public void OnMultiTouchUp(int touchCount) { multiTouchListeners.ForEach(l => l.OnMultiTouchUp(touchCount)); }
}
