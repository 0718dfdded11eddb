/*
 * Popup button variant that dispatches its UI action with its serialized integer value as the
 * payload.
 */
using System;
using MidaVel.PopupMediator;
using MidaVel;
using MidaVel.UIActions;
using MidaVel.Plugin.Backend;
using UnityEngine;

public class PopupValueButton : PopupButton
{
	public int value;

	protected override void Execute()
	{
		Notifications.Instance.Dispatch("Execute UI Action", new UIAction
		{
			name = base.uiAction,
			payload = this.value
		});
	}
}
