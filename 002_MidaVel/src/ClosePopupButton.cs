/*
 * Closes a popup on click, running clickAction or, when that is unset, dispatching the ClosePopup
 * notification. Inside a Popup, with a PopupButton on the same object, it fills that button's slot
 * in the popup's action map. Otherwise it listens to the Button directly.
 */
using System;
using MidaVel.Plugin.Backend;
using MidaVel.PopupMediator;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ClosePopupButton : MonoBehaviour
{
	public Action clickAction;
	readonly Action defaultAction = () => Notifications.Instance.Dispatch("ClosePopup", null);
	Button closeButton;
	PopupButton stupidButton;

	void OnEnable()
	{
		closeButton = GetComponent<Button>();
		stupidButton = GetComponent<PopupButton>();
		var popUp = GetComponentInParent<Popup>();

		if (popUp && stupidButton)
		{
			// Returning here keeps the Button listener off, so a click reaches Invoke only through
			// the popup's action dispatch.
			popUp.availableActions[stupidButton.uiAction] = OnPopupClosedClicked;
			return;
		}

		if (closeButton != null)
			closeButton.onClick.AddListener(OnCloseButtonCliked);
	}

	void OnDisable()
	{
		closeButton?.onClick.RemoveListener(OnCloseButtonCliked);
	}

	void OnCloseButtonCliked()
	{
		Invoke();
	}

	void OnPopupClosedClicked(object obj)
	{
		Invoke();
	}

	void Invoke()
	{
		if (clickAction == null) defaultAction.Invoke();
		else clickAction();
	}
}
