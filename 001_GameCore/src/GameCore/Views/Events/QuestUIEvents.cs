/*
 * Unlocks the star chest once the player has enough stars, sending the unlock event and the chest
 * reward notification, then finishes after one frame.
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
	public class QuestUIEvents : UIEvent
	{
		override public IEnumerator Execute()
		{
			Player _player = BackendAdapter.Instance.GetPlayer();
			GameSettings _gameSettings = BackendAdapter.Instance.GetGameSettings();

            // The check is inclusive: with chestUnlockAt 30, collecting exactly 30 stars unlocks
            // the chest.
            if (_player.starsCollected >= _gameSettings.chestUnlockAt)
            {
                Notifications.Instance.DispatchGameEvent(new UnlockChestGameEvent());
                Notifications.Instance.Dispatch("Get Star Chest Reward", null);
            }
			yield return null;
			
		}

	}
}
