/*
 * Keeps a list of UI actions announced through the Add and Remove UI Action notifications, cleared
 * on each scene change. Initialize creates the single instance once; until then nothing is
 * recorded.
 */
using MidaVel.Plugin.Backend;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace MidaVel.UIActions
{
	public class UIActionMediator
	{
		public static UIActionMediator Instance { get; private set; }

		List<UIAction> activeActions = new List<UIAction>();

		UIActionMediator()
		{
			Notifications.Instance.Register("Add UI Action", AddUIAction);
			Notifications.Instance.Register("Remove UI Action", RemoveUIAction);
			UnityEngine.SceneManagement.SceneManager.activeSceneChanged += SceneManager_activeSceneChanged;
		}

		void RemoveUIAction(object payload)
		{
			if(payload is UIAction)
			{
				var uiAction = (UIAction)payload;
				// Removes only the first entry with that name; adds are not deduplicated, so a
				// name added twice needs two removals.
				if(activeActions.Any(aa => aa.name == uiAction.name))
				{
					activeActions.RemoveAt(activeActions.FindIndex(aa => aa.name == uiAction.name));
				}
			}
		}

		void AddUIAction(object payload)
		{
			if(payload is UIAction)
			{
				var uiAction = (UIAction)payload;
				activeActions.Add(uiAction);
			}
		}

		void SceneManager_activeSceneChanged(UnityEngine.SceneManagement.Scene previous, UnityEngine.SceneManagement.Scene next)
		{
			activeActions.Clear();
		}

		public static void Initialize()
		{
			if(Instance != null)
				return;
			Instance = new UIActionMediator();
		}
	}
}
