// Stand-in for the bundled LitJson's JsonData (MidaVel.Plugin.LitJson): NuGet LitJson 0.19's JsonData.
namespace MidaVel.Plugin.LitJson
{
	public class JsonData : global::LitJson.JsonData
	{
		public JsonData()
		{
		}

		public JsonData(string value) : base(value)
		{
		}

		public static implicit operator JsonData(string value)
		{
			return new JsonData(value);
		}
	}
}
