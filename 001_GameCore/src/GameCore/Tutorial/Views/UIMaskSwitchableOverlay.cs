using MidaVel.Plugin.Backend;
using UnityEngine;

namespace GameCore.Tutorial.Views
{
	public class UIMaskSwitchableOverlay : MonoBehaviour
	{
		// Start is called before the first frame update
		void Start()
		{
			
		}

		// Update is called once per frame
		void Update()
		{
			
		}
	}
}
