/*
 * A Unity asset holding a string key value, created from the Signing/Key menu.
 */
using UnityEngine;

namespace MidaVel.Plugin.Backend
{
	[CreateAssetMenu(menuName = "Signing/Key")]
	public class SigningKey : ScriptableObject
	{
		public string value;
	}
}
