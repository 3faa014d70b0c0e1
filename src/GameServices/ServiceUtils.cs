/*
 * Response data shapes, plus static helpers for network calls: connectivity and login checks that
 * can show a dialog, a Facebook avatar URL, and parameter encoding. Serialize and PostSerialize
 * pack the pairs into one length-prefixed string and pass it to Encrypt. Encrypt runs AES through
 * EncryptString and returns Base64 text. Serialize wraps that text as an escaped query, while
 * PostSerialize returns it bare.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using GameServices;
using UnityEngine;

namespace GameServices
{
    public class Response
    {
        public int ErrorCode { get; set; }
        public string Message { get; set; }
        public object Object { get; set; }
    }

    public class AddOrUpdateResponse
    {
        public int ErrorCode { get; set; }
        public string Message { get; set; }
        public AddOrUpdateResponseObject Object { get; set; }
    }

    public class AddOrUpdateResponseObject
    {
        public bool isFirstLogin { get; set; }
    }

    public static class ServiceUtils
    {
        private static System.Action sv;
        public static bool CheckInternetConnection(bool checkLogin = true)
        {
            bool success = true;

            // Reachability is checked first, so an offline player sees only the network dialog and
            // never the login prompt.
            if(Application.internetReachability == NetworkReachability.NotReachable)
            {
                DialogManager.Show(DialogIndex.BaseOK, new BasicOKDialogParam(LocalizationManager.StringForKey("Network is not available."), null));
                success = false;
            }
            else if (checkLogin && !PlayerPrefs.HasKey("LOGIN_USER_ID_KEY"))
            {
                // With no stored login user id the player is offered a Facebook login. The check
                // still returns false and does not wait for that login.
                DialogManager.Show(DialogIndex.Confirmation, new ConfirmationKDialogParam(LocalizationManager.StringForKey("Player does not login FB yet..."), "Login", false, () => SingletonMono<UserManager>.instance.LoginFacebook()));
                success = false;
            }

            if (!success)
            {
                // Any failed check hides the loading indicator, so callers do not need to hide it
                // themselves on failure.
                SingletonMono<GUIManager>.instance.HideLoadingIndicator();
            }
			return success;
        }

        /// <summary>
        /// Runs the same checks and hides the indicator the same way as CheckInternetConnection,
        /// but shows no dialog.
        /// </summary>
        public static bool CheckInternetConnectionWithoutAlert (bool checkLogin = true) {
            bool success = true;

            if (Application.internetReachability == NetworkReachability.NotReachable) {
                success = false;
            } else if (checkLogin && !PlayerPrefs.HasKey("LOGIN_USER_ID_KEY")) {
                success = false;
            }

            if (!success) {
                SingletonMono<GUIManager>.instance.HideLoadingIndicator();
            }
            return success;
        }

        public static string FacebookAvatarUrlWithFBId(string fb_id)
        {
            return "https://graph.facebook.com/" + fb_id + "/picture?width=160&height=160";
        }

        public static string Serialize(Dictionary<string, string> lst)
        {
            StringBuilder params_ = new StringBuilder();
            // The fixed header comes first, so the string passed to Encrypt is never empty.
            params_.Append("beggin");
            foreach (var item in lst)
            {
                string tmp = item.Key + "=" + item.Value;
                // Each pair gets two prefixes: the digit count of its length, then the length
                // itself. "id=42" has length 5 and becomes "15id=42"; a 12-character pair is
                // prefixed with "212".
                string s = tmp.Count().ToString().Count().ToString() + tmp.Count().ToString() + tmp;
                params_.Append(s);
            }
            // Base64 output can contain +, / and =, so it is escaped before it goes into the
            // query.
            return "?param=" + Uri.EscapeDataString(Encrypt(params_.ToString()));
        }
        public static string PostSerialize(Dictionary<string, string> lst)
        {
            StringBuilder params_ = new StringBuilder();
            params_.Append("beggin");
            foreach (var item in lst)
            {
                string tmp = item.Key + "=" + item.Value;
                string s = tmp.Count().ToString().Count().ToString() + tmp.Count().ToString() + tmp;
                params_.Append(s);
            }
            // Unlike Serialize, the result is returned unescaped and without the query prefix.
            return Encrypt(params_.ToString());
        }
        public static string Base64Encode(string plainText)
        {
            var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
            return System.Convert.ToBase64String(plainTextBytes);
        }

        public static string Base64Decode(string base64EncodedData)
        {
            var base64EncodedBytes = System.Convert.FromBase64String(base64EncodedData);
            return System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
        }

        public static string Encrypt(string sPainText)
        {
            // Empty input is returned as it is, without encryption.
            if (sPainText.Length == 0)
                return sPainText;
            var key = "YOUR_ENCRYPTION_KEY";
            return EncryptString(sPainText, key);
        }
        private static string EncryptString(string InputText, string Password)
        {
            RijndaelManaged RijndaelCipher = new RijndaelManaged();
            // The text is encoded as UTF-16, so the receiver must decode the plaintext with the
            // same encoding.
            byte[] PlainText = System.Text.Encoding.Unicode.GetBytes(InputText);
            // The salt is the ASCII text of the password's length.
            byte[] Salt = Encoding.ASCII.GetBytes(Password.Length.ToString());
            PasswordDeriveBytes SecretKey = new PasswordDeriveBytes(Password, Salt);
            // Arguments are evaluated left to right, so the first 16 derived bytes are the key and
            // the next 16 are the IV. Swapping the two calls would swap them. RijndaelManaged
            // defaults to 128-bit blocks, CBC mode and PKCS7 padding.
            ICryptoTransform Encryptor = RijndaelCipher.CreateEncryptor(SecretKey.GetBytes(16), SecretKey.GetBytes(16));
            System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
            CryptoStream cryptoStream = new CryptoStream(memoryStream, Encryptor, CryptoStreamMode.Write);
            cryptoStream.Write(PlainText, 0, PlainText.Length);
            // Writes the padded last block. Reading the stream before this call would lose that
            // block.
            cryptoStream.FlushFinalBlock();
            byte[] CipherBytes = memoryStream.ToArray();
            memoryStream.Close();
            cryptoStream.Close();
            string EncryptedData = Convert.ToBase64String(CipherBytes);
            return EncryptedData;
        }
    }
}
