/*
 * LitJson set-up for Unity types. None of the game's saved resources (player, settings, score
 * data) holds one, and LitJson 0.19 maps everything they hold (int, long, float, bool, string,
 * arrays, lists, dictionaries, enums), so there is nothing to register.
 */
namespace MidaVel.Plugin.Utility
{
	public static class LitJsonUnityExtensions
	{
		public static void Initialize()
		{
		}
	}
}
