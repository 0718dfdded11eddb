/*
 * Refreshes lives when the player has fewer than five: it asks for a lives update and redraws the
 * lives widget without animation, then finishes after one frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Logic.Events;
using PVBackendLogic;
using TMPro;
using System.Collections.Generic;
using MidaVel.Plugin.Backend;
using MidaVel.PopupMediator;
using MidaVel.Plugin.Unity.Animators;
using UnityEngine.EventSystems;

namespace GameCore.Views.Events
{
	public class LivesUIEvents : UIEvent
	{

		public override IEnumerator Execute()
		{
			Player _player = BackendAdapter.Instance.GetPlayer();
			GameSettings _gameSettings = BackendAdapter.Instance.GetGameSettings();

			if (_player.life < 5)
			{
				Notifications.Instance.DispatchGameEvent(new UpdateLivesEvent());
				// The widget reads the lives count when it updates, so it picks up the refreshed
				// value.
				Notifications.Instance.Dispatch ("Updated widget counts", 
					new LivesWidget { getCount = () => BackendAdapter.Instance.GetPlayer().life, animateCount = false});
			}
			yield return null;

		}

	}
}
