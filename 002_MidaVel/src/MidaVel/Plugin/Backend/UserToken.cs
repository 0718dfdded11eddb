/*
 * Parses a JSON Web Token, which may be wrapped in a JSON object with a JWT field, into id, role,
 * issue time and expiry time. Create returns null on empty input or on any decoding or parsing
 * failure, and logs the failure. IsValid treats a token as stale once half its lifetime has
 * passed. ToString returns the raw token.
 */
using System;
using MidaVel.Plugin.LitJson;
using System.Text;

namespace MidaVel.Plugin.Backend
{
	public class UserToken
	{
		public string Id { get; private set; }
		public string Role { get; set; }
		private long IssuedAt;
		private long ExpiryDate;
		private string rawData;
		
		private UserToken()
		{
			
		}
		 
		public static UserToken Create(string tokenData)
		{
			
			if(string.IsNullOrEmpty(tokenData)) {
				return null;
			}
			try {
				if(tokenData.StartsWith("{\"JWT\":")) {
					tokenData=JsonMapper.ToObject(tokenData)["JWT"].ToString();
				}
				// Only the second dot-separated segment, the payload, is decoded.
				var jwt_decoded = JsonMapper.ToObject(trueBase64Decode(tokenData.Split('.')[1]));
				return new UserToken()
				{
					rawData = tokenData,
					Id = jwt_decoded["id"].ToString(),
					Role = jwt_decoded["role"].ToString(),
					IssuedAt = Convert.ToInt64(jwt_decoded["iat"].ToString()),
					ExpiryDate = Convert.ToInt64(jwt_decoded["exp"].ToString())
				};
			}
			catch(Exception e) {
				PVLog.LogError("Could not decode the web token: "+tokenData+"\n"+e.Message);
				return null;
			}
		}

		private static string trueBase64Decode(string data){
			string toBeParsed = data.Trim().Replace(" ","+");
			// Pads with '=' to a multiple of four, because FromBase64String rejects unpadded
			// input; a length of 10 gains two characters to reach 12.
			if (toBeParsed.Length % 4 > 0) 
			    toBeParsed = toBeParsed.PadRight(toBeParsed.Length + 4 - toBeParsed.Length % 4, '=');
			return Encoding.UTF8.GetString(Convert.FromBase64String(toBeParsed));
		}

		

		public bool IsValid()
		{
			if(string.IsNullOrEmpty(Id)) {
				return false;
			}
			if(ExpiryDate < IssuedAt) {
				return false;
			}
			// With iat 1000 and exp 3000 the cutoff is 2000, so any later time makes the token
			// invalid.
			if(PVSettings.getTime() > IssuedAt+(ExpiryDate-IssuedAt)/2) {
				//The token is more than 50% over due
				return false;
			}
			return true;
		}



		 public bool HasPVUser {
		 	get {
				return (Role != "unknown_user");
			}
		 }

		public override String ToString()
		{
			return rawData;
		}
	}
}
