/*
 * Non-generic serializable UnityEvent subclasses for string, int and float, so the inspector can
 * show them.
 */
using UnityEngine;

namespace UnityEngine.Events
{
	[System.Serializable]
	public class UnityEventString : UnityEvent<string> { };

	[System.Serializable]
	public class UnityEventInt : UnityEvent<int> { };

	[System.Serializable]
	public class UnityEventFloat : UnityEvent<float> { };
}
