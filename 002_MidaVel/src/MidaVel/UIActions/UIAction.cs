/*
 * Serializable UI action that pairs a name with an arbitrary payload object.
 */
using System;
using UnityEngine;

namespace MidaVel.UIActions
{
	[Serializable]
	public struct UIAction
	{
		public string name;
		public object payload;
	}
}
