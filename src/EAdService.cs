/*
 * Fetches ad settings from the ad server. GetAdsInfo runs as a coroutine and posts a form whose
 * single "param" field holds the request dictionary as serialized by EliEncrypt. It then hands the
 * callback either the parsed AdResponse or the string "error". EliEncrypt length-prefixes each
 * key=value pair, encrypts the joined text with Rijndael and Base64-encodes the result.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using UnityEngine;

public class EAdService
{
	public EAdService ()
	{

	}

	public IEnumerator GetAdsInfo (Action<System.Object> callBack = null)
	{
		string url = ServiceConfig.SERVER_ADS_URL + "/GetAdInfoMethod";
		Dictionary<string, string> para = new Dictionary<string, string> ();
		para.Add ("key", ServiceConfig.ACCESS_DATA_KEY); 
		para.Add ("name", Application.productName);
		para.Add ("type", "all");
		para.Add ("platform", "ad");
		string param = EliEncrypt.Serialize (para);
		WWWForm form = new WWWForm ();
		form.AddField ("param", param);
		WWW www = new WWW (url, form);
		yield return www;
		// Any reply without a transport error is parsed, whatever its ErrorCode; callers check
		// ErrorCode themselves.
		if (string.IsNullOrEmpty (www.error)) {
			Debug.LogError ("GetAdInfoMethod response ==> " + www.text);
		
			AdResponse rs = JsonUtility.FromJson<AdResponse> (www.text);
			if (rs.ErrorCode != 0) {
				if (callBack != null)
					callBack (rs);
			} else {
				if (callBack != null)
					callBack (rs);
			}
		} else {
			if (callBack != null)
				callBack ("error");
		}
		www.Dispose ();
	}
}


public static class EliEncrypt
{
	public static string Serialize (Dictionary<string, string> lst)
	{
		var param = new StringBuilder ();
		param.Append ("beggin");
		foreach (var item in lst) {
			string str = item.Key + "=" + item.Value;
			// Each pair gets the digit count of its length, then the length, then the pair.
			// "type=all" has 8 characters, giving "18type=all"; "platform=ad" has 11, giving
			// "211platform=ad".
			string rs = str.Count ().ToString ().Count () + str.Count ().ToString () + str;
			param.Append (rs);
		}
		return Encrypt (param.ToString ());
	}

	public static string Base64Encode (string plainText)
	{
		var plainTextBytes = System.Text.Encoding.UTF8.GetBytes (plainText);
		return System.Convert.ToBase64String (plainTextBytes);
	}

	public static string Base64Decode (string base64EncodedData)
	{
		var base64EncodedBytes = System.Convert.FromBase64String (base64EncodedData);
		return System.Text.Encoding.UTF8.GetString (base64EncodedBytes);
	}

	public static string Encrypt (string sPainText)
	{
		// Empty input is returned as it is, without encrypting.
		if (sPainText.Length == 0) {
			return sPainText;
		}

		return EncryptString (sPainText, ServiceConfig.sKey);
	}

	private static string EncryptString (string InputText, string Password)
	{
		System.Security.Cryptography.RijndaelManaged RijndaelCipher = new System.Security.Cryptography.RijndaelManaged ();

		// The text is encoded as UTF-16. The salt is the ASCII text of the password's length, so a
		// 12-character password gives the salt "12".
		byte[] PlainText = System.Text.Encoding.Unicode.GetBytes (InputText);
		byte[] Salt = System.Text.Encoding.ASCII.GetBytes (Password.Length.ToString ());

		System.Security.Cryptography.PasswordDeriveBytes SecretKey = new System.Security.Cryptography.PasswordDeriveBytes (Password, Salt);

		// The first GetBytes(16) call gives the key and the second gives the IV, used with
		// Rijndael's default CBC mode and PKCS7 padding.
		System.Security.Cryptography.ICryptoTransform Encryptor = RijndaelCipher.CreateEncryptor (SecretKey.GetBytes (16), SecretKey.GetBytes (16));

		System.IO.MemoryStream memoryStream = new System.IO.MemoryStream ();
		System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream (memoryStream, Encryptor, System.Security.Cryptography.CryptoStreamMode.Write);

		cryptoStream.Write (PlainText, 0, PlainText.Length);
		// Writes the final padded block; without it, ToArray would lack the last block.
		cryptoStream.FlushFinalBlock ();

		byte[] CipherBytes = memoryStream.ToArray ();
		memoryStream.Close ();
		cryptoStream.Close ();

		string EncryptedData = System.Convert.ToBase64String (CipherBytes);
		return EncryptedData;
	}

}

public static class ServiceConfig
{
	public static string ACCESS_DATA_KEY = "YOUR_ACCESS_DATA_KEY";
	public static string sKey = "YOUR_ENCRYPTION_KEY";
	public static string SERVICES_ADS_NAME = "Services.asmx";
	public static string SERVER_ROOT_ADS_SERVICE = "https://ads-service.example/ads/";
	/// <summary>
	/// Built at class initialization from the fields above; it must stay below them so that they
	/// already hold values.
	/// </summary>
	public static string SERVER_ADS_URL = SERVER_ROOT_ADS_SERVICE + SERVICES_ADS_NAME;


}
