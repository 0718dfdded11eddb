/*
 * LitJson set-up for the logged game events. LitJson 0.19 writes everything they hold (float,
 * uint[], long, enum arrays, objects by their runtime type), so there is nothing to register.
 */
namespace MidaVel.Plugin.Utility
{
	public static class LitJsonEventExtensions
	{
		public static void Initialize()
		{
		}
	}
}
