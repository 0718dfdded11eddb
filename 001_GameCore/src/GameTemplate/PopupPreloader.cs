/*
 * Scene dependency that asks PopupMediator to load each configured popup in array order, waiting
 * one frame after each request and one more frame at the end.
 */
using System.Collections;
using System.Collections.Generic;
using MidaVel;
using UnityEngine;


namespace GameTemplate
{
	public class PopupPreloader : SceneDependency
    {
        [SerializeField, ConstStringPicker(typeof(PopupNames))]
		private string[] preloadedPopups;


		protected override IEnumerator DoLoadDependencies()
		{
			for (int i = 0; i < preloadedPopups.Length; i++)
			{
				var popupName = preloadedPopups[i];
				MidaVel.PopupMediator.PopupMediator.Instance.LoadPopup(popupName);
				yield return null;
			}

			yield return null;

		}
	}
}
