/*
 * Base for sequenced UI steps; Execute runs as a coroutine until it is done.
 */
using System.Collections;
using UnityEngine;

namespace GameCore.Views.Events
{
	public abstract class UIEvent : MonoBehaviour
	{
		abstract public IEnumerator Execute();
	}
}
