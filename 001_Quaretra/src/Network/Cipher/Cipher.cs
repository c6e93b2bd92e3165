/*
 * Encrypts and decrypts UTF-8 strings with Rijndael in CBC mode and PKCS7 padding, using one
 * shared key loaded by open and an IV the caller passes on each call. The algorithm object is
 * created lazily by encrypt or decrypt, so open need not be called, and close drops it so the next
 * call rebuilds it. Ciphertext travels as Base64.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

using UnityEngine;

using Sysb;
using Ext.Async;

namespace Quaretra.Network.Cipher
{
	public static class Cipher
	{

		private static Rijndael cryptoAlg = null;

		/**
		 * 暗号化に必要な情報を用意する。
		 * 呼ぶ必要は無い。
		 */
		public static void open()
		{
			cryptoAlg = Rijndael.Create();
			cryptoAlg.Mode = CipherMode.CBC;
			cryptoAlg.Padding = PaddingMode.PKCS7;
			cryptoAlg.BlockSize = 128;
			cryptoAlg.KeySize = 256;
			cryptoAlg.Key = Encoding.UTF8.GetBytes (SystemBridge.CopyStringManaged(7145493, 64));

		}

		/// <summary>
		/// close this instance.
		/// </summary>
		public static void close()
		{
			cryptoAlg = null;
		}

		/**
		 * データを暗号化する。
		 */
		public static string encrypt(byte[] iv, string data)
		{

			if(cryptoAlg == null){
				open ();
			}

			// The IV must be set before CreateEncryptor, which takes the current IV; the same iv
			// is needed again to decrypt.
			cryptoAlg.IV = iv;
			byte[] retBytes;

			using (MemoryStream msEncrypt = new MemoryStream())
			{
				using (var encryptor = cryptoAlg.CreateEncryptor())
					using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
					{
						byte[] byteLog = Encoding.UTF8.GetBytes (data);

						csEncrypt.Write(byteLog, 0, byteLog.Length);
					}

				// Read only after the CryptoStream is disposed, which writes the final padded
				// block into the memory stream.
				retBytes = msEncrypt.ToArray ();
			}

			return Convert.ToBase64String(retBytes);
		}

		/**
		 * データを復号化する。
		 */
		public static string decrypt(byte[] iv, string data)
		{

			if(cryptoAlg == null){
				open ();
			}

			cryptoAlg.IV = iv;
			// Base64 decoding sits outside the try, so malformed Base64 throws instead of
			// returning null.
			byte[] toBytes = Convert.FromBase64String (data);
			byte[] retBytes = null;

			//复合化出问题情况下要能够退出
			try{
				using (MemoryStream msDecrypt = new MemoryStream ()) {
					using (var decryptor = cryptoAlg.CreateDecryptor ())
					using (CryptoStream csDecrypt = new CryptoStream (msDecrypt, decryptor, CryptoStreamMode.Write)) {
						csDecrypt.Write (toBytes, 0, toBytes.Length);
					}

					retBytes = msDecrypt.ToArray ();
				}
			}catch(Exception){
			}

			if(retBytes != null) {
				return Encoding.UTF8.GetString (retBytes);
			}else{
				return null;
			}
		}

	}

}
