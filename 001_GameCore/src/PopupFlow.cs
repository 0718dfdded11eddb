/*
 * Runs a list of named popups one after another. Each node is opened through
 * PopupUtility.OpenPopup with this flow as its parent. The flow moves on only when a "ClosedPopup"
 * notification names the node now shown. Begin starts at index 0 and subscribes to that
 * notification, and EndFlow raises OnFlowComplete and unsubscribes, so Begin must run before any
 * close is counted. Add and Remove may change the list while it runs, and they adjust currentIdx
 * so it keeps pointing at the popup already on screen.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using MidaVel;
using MidaVel.Plugin.Backend;
using UnityEngine;
public class PopupFlow
{
    /// <summary>
    /// One step of the flow: ViewObject is handed to the popup when it opens, and ClosedCallback
    /// runs when it closes or is skipped.
    /// </summary>
    class FlowNode
    {
        public string PopupName;
        public object ViewObject = null;
        public Action ClosedCallback;
        /** Return false to skip your flow node
         */
        public System.Func<bool> PreOpenCondition;
    }

    /// <summary>
    /// Raised once the last node has been closed or skipped, and also when Begin finds the list
    /// empty.
    /// </summary>
    public Action OnFlowComplete;
    List<FlowNode> flowNodes;
    /// <summary>
    /// Index of the node now shown; it stays -1 until Begin, and closes arriving while it is out of
    /// range are ignored.
    /// </summary>
    int currentIdx = -1;

    /** The parameters get sorted so that a `string` with popup name string would indicate a new popup would begin.
     * Includes options to give a `System.Action` to "do something after that specific popup has been closed".
     * Supports otherwise any amount of other parameters, that will be provided to the popup instance as its `ViewObject`.
     * Please, do not provide another `string` parameter into your flow intentionally.
     */
    public PopupFlow(params object[] parameters)
    {
        // Each string starts a new node, and later non-string values attach to it: Action values
        // as ClosedCallback and anything else, a Func<bool> included, as ViewObject, so a later
        // value replaces an earlier one. For example ("A", data, onA, "B") gives A with data and
        // onA, then B with neither; PreOpenCondition can only be set through Add.
        flowNodes = new List<FlowNode>();
        FlowNode currentNode = null;
        for (int i = 0; i < parameters.Length; i ++)
        {
            if (parameters[i] is string)
            {
                currentNode = new FlowNode();
                currentNode.PopupName = parameters[i] as string;
                flowNodes.Add(currentNode);
            }
            else if (parameters[i] is Action)
            {
                currentNode.ClosedCallback = parameters[i] as Action;
            }
            else
            {
                currentNode.ViewObject = parameters[i];
            }
        }
    }

    /** Call to begin the flow.
     */
    public void Begin()
    {
        currentIdx = 0;
        Notifications.Instance.Register("ClosedPopup", OnPopupClosed);
        // The first node is opened directly, so its PreOpenCondition is not consulted.
        ShowPopup(0);
    }

    void EndFlow()
    {
        OnFlowComplete?.Invoke();
        Notifications.Instance.Unregister("ClosedPopup", OnPopupClosed);
    }

    /** Returns true if any single existing `PopupName` property in `flowNodes` is equal to the given `popupName`
     */
    public bool Contains(string popupName)
    {
        return flowNodes.Any(n => n.PopupName == popupName);
    }

    /** Calls `OpenPopup` for whatever `FlowNode` is at the given index of the `flowNodes`
     * Assumes the given index to exist in the `flowNodes`. `flowNodes` should never be null when this method is called.
     */
    void ShowPopup(int idx)
    {
        if (!flowNodes.Any())
        {
            Debug.LogError("Flow empty. Exiting immediately.");
            EndFlow();
            return;
        }
        var node = flowNodes[idx];
        PopupUtility.OpenPopup(node.PopupName, node.ViewObject, this);
    }

    /** Catches notifications of popup close
     * Assumes the `ClosedPopupParameters` payload to contain the `PopupName`
     */
    void OnPopupClosed(object payload)
    {
        var @params = (MidaVel.PopupMediator.ClosePopupParameters)payload;

        if (currentIdx < 0 || currentIdx >= flowNodes.Count)
        {
            return;
        }

        var currentNode = flowNodes[currentIdx];
        // Only a close naming the current node advances the flow; other popups closing meanwhile
        // are ignored.
        if (@params.PopupName == currentNode.PopupName)
        {
            currentNode.ClosedCallback?.Invoke();
            currentIdx ++;

            if (currentIdx >= flowNodes.Count)
            {
                EndFlow();
            }
            else
            {
                var node = flowNodes[currentIdx];
                if (node.PreOpenCondition != null)
                {
                    // A skipped node is handled by feeding a synthetic close for it back into this
                    // method, so its ClosedCallback still runs and the index moves on, recursing
                    // once per consecutive skip.
                    if (!node.PreOpenCondition())
                    {
                        OnPopupClosed(new MidaVel.PopupMediator.ClosePopupParameters
                        {
                            PopupName = node.PopupName
                        });
                        return;
                    }
                }
                ShowPopup(currentIdx);
            }
        }
    }

    /** Adds a popup to the flow.
     * @popupName is the name of the popup, as well as the `Notifications` id literal that has to be used to close the popup.
     *   E.g. the prefab asset name.
     * @viewObject is any view object you wish to be associated with the popup.
     * @before is a string name of a different popup to place your popup before in the flow.
     * @after is a string name of a different popup to place your popup after in the flow.
     * If none are given, the flow will place the popup at the end.
     * You can provide at most one (1) `System.Action` that will be invoked after this popup has been closed in the flow.
     */
    public void Add(string popupName, object viewObject = null, string before = null, string after = null, Action closedCallback = null, Func<bool> preOpenCondition = null)
    {
        var item = new FlowNode
        {
            PopupName = popupName,
            ViewObject = viewObject,
            ClosedCallback = closedCallback,
            PreOpenCondition = preOpenCondition
        };
        // A before or after name that is empty or not in the flow counts as absent, so with
        // neither found the node is appended.
        var hasBefore = !string.IsNullOrEmpty(before) && flowNodes.Any(n => n.PopupName == before);
        var hasAfter = !string.IsNullOrEmpty(after) && flowNodes.Any(n => n.PopupName == after);
        if (hasBefore && hasAfter)
        {
            throw new ArgumentException(string.Format("Please only use either 'before' or 'after' argument! Providing both is currently not supported."));
        }
        else if (!hasBefore && !hasAfter)
        {
            flowNodes.Add(item);
        }
        else
        {
            int beforeIdx = hasBefore ? flowNodes.IndexOf(flowNodes.First(n => n.PopupName == before)) : -1;
            int afterIdx = hasAfter ? flowNodes.IndexOf(flowNodes.First(n => n.PopupName == after)) + 1 : -1;
            // The result is the found index: for [A,B,C], before "B" gives 1 and the list becomes
            // [A,X,B,C]; after "B" gives 2 and it becomes [A,B,X,C]; after "C" gives 3, which appends.
            int desiredIdx = Mathf.Clamp(
                hasAfter ? afterIdx : beforeIdx,
                hasAfter ? Mathf.Clamp(afterIdx, 0, hasBefore ? beforeIdx : flowNodes.Count) : 0,
                hasBefore ? Mathf.Clamp(beforeIdx, hasAfter ? afterIdx : 0, flowNodes.Count - 1) : flowNodes.Count
                );

            if (hasAfter && desiredIdx > flowNodes.Count - 1)
            {
                // this means to add after a node that is the last currently in the list
                flowNodes.Add(item);
                return;
            }

            // Inserting at or before the running index pushes the shown node one place right, so
            // currentIdx follows it.
            if (desiredIdx <= currentIdx)
            {
                currentIdx ++;
            }
            flowNodes.Insert(desiredIdx, item);
        }
    }

    /** Removes the occurrence of a popup from the flow.
     */
    public void Remove(string popupName)
    {
        if (!string.IsNullOrEmpty(popupName) && flowNodes.Any(n => n.PopupName == popupName))
        {
            var node = flowNodes.First(n => n.PopupName == popupName);
            // Only the first node with that name is removed, and when it sits at or before the
            // shown node currentIdx is decremented to keep indexes aligned.
            if (flowNodes.IndexOf(node) <= currentIdx)
            {
                currentIdx --;
            }
            flowNodes.Remove(node);
        }
    }
}
