/*
 * Signs and checks JSON payloads by putting a secret into their "signature" field, hashing the
 * resulting JSON text with MD5 and writing the digest as hex. The secret joins a built-in string
 * with a key passed to the constructor. SignJsonData stores the digest in the field, and Verify
 * recomputes it the same way and compares it with the stored value. The serializable classes below
 * describe a game record: the game itself, its extra assets and its forms, each form holding a
 * consent form.
 */
using MidaVel.Plugin.LitJson;
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;

namespace MidaVel.Plugin.Backend
{
	public class CodeSigning : IDisposable
	{
		/// <summary>
		/// Key-supplied half of the secret. Dispose sets it to null, and concatenating null adds
		/// nothing, so later hashes use only the built-in half.
		/// </summary>
		private string externalSignature;
		private readonly string internalSignature = "INTERNAL_SIGNATURE_PLACEHOLDER";
		public CodeSigning(SigningKey key)
		{
			externalSignature = key.value;
		}

        private CodeSigning()
        {
        }


		/// <summary>
		/// This secret is only hashed and never left in the payload, because both callers overwrite
		/// the field afterwards.
		/// </summary>
		string signature { get { return internalSignature + externalSignature; } }

		/// <summary>
		/// Changes the data in place: the field is first set to the secret, then replaced by that
		/// payload's hex digest.
		/// </summary>
		public void SignJsonData(JsonData data)
		{
			data["signature"] = (JsonData)signature;
			string generatedSignature = EncodeAndHash(data);
			data["signature"] = (JsonData)generatedSignature;
		}

		/// <summary>
		/// Reads the stored digest, swaps the secret in to hash, then writes the stored value back,
		/// so the data looks unchanged after the call. The result is true only when the two hex
		/// strings match exactly.
		/// </summary>
		public bool Verify(JsonData data)
		{
			string givenSignature = (string)data["signature"];
			data["signature"] = (JsonData)signature;
			string calculatedSignature = EncodeAndHash(data);
			data["signature"] = givenSignature;
			return calculatedSignature == givenSignature;
		}

		/// <summary>
		/// Hashes the UTF-8 bytes of the whole JSON text, so any change to a value or to the
		/// serialized text changes the digest.
		/// </summary>
		protected string EncodeAndHash(JsonData data)
		{
			UTF8Encoding encoding = new UTF8Encoding();
			byte[] jsonBytes = encoding.GetBytes(data.ToJson());
			string hashString = "";
			using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
			{
				byte[] hashBytes = md5.ComputeHash(jsonBytes);
            
				for (int i = 0; i < hashBytes.Length; i++)
				{
					hashString += Convert.ToString(hashBytes[i], 16);
				}
			}
			return hashString;
		}
		public void Dispose()
		{
			externalSignature = null;
		}
	}

	/// <summary>
	/// The nullable int fields accept JSON null as well as numbers.
	/// </summary>
	[Serializable]
	public class GameInformation
	{
		public int id { get; set; }

		public string name { get; set; }

		public int? partner_id { get; set; }

		public int? legal_package_id { get; set; }

		public int? pv_legal_package_id { get; set; }

		public string type { get; set; }

		public string icon_url { get; set; }

		public object header_image_url { get; set; }

		public string google_play_link { get; set; }

		public string app_store_link { get; set; }

		public string app_server { get; set; }

		public string url { get; set; }

		public string status { get; set; }

		public int? conversion_rate { get; set; }

		public bool permissions_required { get; set; }

		public bool permissions_first_last_name { get; set; }

		public bool permissions_age_gender { get; set; }

		public bool permissions_phone_number { get; set; }

		public bool permissions_country_zip { get; set; }

		public int? age_limit { get; set; }

		public int? configuration_voucherpoints_per_min { get; set; }

		public int? configuration_max_points_per_day { get; set; }

		public int? configuration_max_points_per_session { get; set; }

		public Form[] forms { get; set; }

		public AdditionalAsset[] additional_assets { get; set; }
	}

	[Serializable]
	public class AdditionalAsset
	{
		public int? id { get; set; }

		public string filename { get; set; }

		public string url { get; set; }

		public int? size { get; set; }

		public object resolution { get; set; }

		public string created_at { get; set; }
	}

	[Serializable]
	public class ConsentForm
	{
		public int? type { get; set; }

		public string text { get; set; }

		public object url { get; set; }
	}

	[Serializable]
	public class Form
	{
		public int? id { get; set; }

		public string language { get; set; }

		public string faq { get; set; }

		public string policy { get; set; }

		public string terms_conditions { get; set; }

		public ConsentForm consent_form { get; set; }
	}

}
