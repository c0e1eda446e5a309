/*
 * Encrypts and decrypts strings through one cipher, chosen in the static constructor: Rijndael
 * with a 256-bit key and block, CBC mode and zero padding. Transchipher picks Encrypt or Decrypt
 * by its flag. Encrypt returns the ciphertext as Base64. Decrypt first runs IsBase64 and returns
 * any input that fails the check unchanged, so plain text passes through decryption as it is.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using UnityEngine;

namespace IXVELIX.Encryption
{

	public static class Encryptor
	{

		//-------------------------Attributes-------------------------
		private static BaseCipher selectedCipher;



		//-------------------------Constructors-------------------------
		static Encryptor()
		{
			selectedCipher = new RJ256Cipher();
		}



		//-------------------------Methods-------------------------
		public static bool IsBase64(string base64String)
		{
			// These checks run before any decode is tried. Base64 text is a multiple of four
			// characters long, so "abc" returns false here, and null, empty and
			// whitespace-containing strings are rejected too.
			if (base64String == null || base64String.Length == 0 || base64String.Length % 4 != 0
				|| base64String.Contains(" ") || base64String.Contains("\t") || base64String.Contains("\r") || base64String.Contains("\n"))
				return false;

			try
			{
				System.Convert.FromBase64String(base64String);
				return true;
			}
			catch (Exception exception)
			{
				// A decode failure is logged and falls through to false instead of throwing.
				Debug.LogError(exception.Message);
			}

			return false;
		}

		public static string Transchipher(string msg, bool toEncrypt)
		{
			if(toEncrypt)
			{
				return selectedCipher.Encrypt(msg);
			}
			else
			{
				return selectedCipher.Decrypt(msg);
			}
		}



		//-------------------------Ciphers-------------------------
		public abstract class BaseCipher
		{
			//-------------------------Methods-------------------------
			public abstract string Decrypt(string msg);
			public abstract string Encrypt(string msg);
		}



		//-------------------------RJ256Cipher-------------------------
		private class RJ256Cipher : BaseCipher
		{

			//-------------------------Attributes-------------------------
			private static byte[] key;
			private static byte[] IV;
			private static RijndaelManaged cryptoCreator;
			private const string sKy = "YOUR_32_CHAR_ENCRYPTION_KEY_HERE";
			private const string sIV = "YOUR_32_CHAR_INITIAL_VECTOR_HERE";



			//-------------------------Constructors-------------------------
			static RJ256Cipher()
			{
				// The key and IV are the ASCII bytes of the two constants; with KeySize and
				// BlockSize both at 256, each has to be 32 bytes.
				key = System.Text.Encoding.ASCII.GetBytes(sKy);
				IV = System.Text.Encoding.ASCII.GetBytes(sIV);

				RijndaelManaged RMCrypto = new RijndaelManaged();

				RMCrypto.Padding = PaddingMode.Zeros;
				RMCrypto.Mode = CipherMode.CBC;
				RMCrypto.KeySize = 256;
				RMCrypto.BlockSize = 256;

				cryptoCreator = RMCrypto;
			}



			//-------------------------Methods-------------------------
			public override string Decrypt(string msg)
			{

				if(!IsBase64(msg))
				{
					return msg;
				}

				ICryptoTransform desdecrypt = cryptoCreator.CreateDecryptor(key, IV);
				byte[] encryptedBytes = System.Convert.FromBase64String(msg);
				// The buffer is the size of the ciphertext. Trailing zero bytes, whether from
				// padding or from any part the read leaves unfilled, become NUL characters, which
				// the Replace below strips after ASCII decoding and URL unescaping.
				byte[] fromEncrypt = new byte[encryptedBytes.Length];
				MemoryStream msDecrypt = new MemoryStream(encryptedBytes);
				CryptoStream csDecrypt = new CryptoStream(msDecrypt, desdecrypt, CryptoStreamMode.Read);
				csDecrypt.Read(fromEncrypt, 0, fromEncrypt.Length);

				return WWW.UnEscapeURL(System.Text.Encoding.ASCII.GetString(fromEncrypt)).Replace("\0", string.Empty);
			}

			public override string Encrypt(string msg)
			{
				ICryptoTransform desencrypt = cryptoCreator.CreateEncryptor(key, IV);
				MemoryStream msEncrypt = new MemoryStream();
				CryptoStream csEncrypt = new CryptoStream(msEncrypt, desencrypt, CryptoStreamMode.Write);
				byte[] bytes = System.Text.Encoding.ASCII.GetBytes(msg);
				csEncrypt.Write(bytes, 0, bytes.Length);
				// FlushFinalBlock writes the last padded block; without it, ToArray would miss the
				// end of the ciphertext.
				csEncrypt.FlushFinalBlock();

				byte[] encrpytedMessage = msEncrypt.ToArray();
				return Convert.ToBase64String(encrpytedMessage);
			}
		}
	}
}
