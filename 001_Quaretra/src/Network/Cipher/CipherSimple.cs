/*
 * Encrypts and decrypts UTF-8 strings with Rijndael in ECB mode and PKCS7 padding, either through
 * a shared algorithm that is built lazily and whose key open loads, or through a one-off algorithm
 * that Ceate builds from a caller key. The synchronous methods write through a CryptoStream into
 * memory and convert between Base64 and text, and a failure inside the decryption stream yields
 * null. encryptAsync and decryptAsync run the same work on a new thread, report Progress, honour
 * cancellation through CancellableSignal and pass the result to an optional callback. close clears
 * the shared algorithm so the next open, direct or lazy, rebuilds it.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Threading;

using UnityEngine;

using Sysb;
using Ext.Async;

namespace Quaretra.Network.Cipher
{
	public static class CipherSimple
	{

		/// <summary>
		/// Shared algorithm used by the overloads without a customKey; it stays null until open
		/// runs.
		/// </summary>
		private static Rijndael cryptoAlg = null;

		/**
		 * 暗号化に必要な情報を用意する。
		 * 呼ぶ必要は無い。
		 */
		public static void open()
		{
			cryptoAlg = Rijndael.Create();
            cryptoAlg.Mode = CipherMode.ECB;
			cryptoAlg.Padding = PaddingMode.PKCS7;
			cryptoAlg.BlockSize = 128;
			cryptoAlg.KeySize = 256;
            cryptoAlg.Key = Encoding.UTF8.GetBytes (SystemBridge.CopyStringManaged(7145493, 64));
		}

		/// <summary>
		/// 指定した鍵を使う共通鍵暗号のアルゴリズムを生成する
		/// </summary>
		/// <returns>The algorithm.</returns>
		/// <param name="key">Key.</param>
		public static Rijndael Ceate(byte[] key){
			// A new instance per call, so the shared cryptoAlg and its key are left untouched.
			var cryptoAlg = Rijndael.Create();
			cryptoAlg.Mode = CipherMode.ECB;
			cryptoAlg.Padding = PaddingMode.PKCS7;
			cryptoAlg.BlockSize = 128;
			cryptoAlg.KeySize = 256;
			cryptoAlg.Key = key;

			return cryptoAlg;
		}

		/// <summary>
		/// close this instance.
		/// </summary>
		public static void close()
		{
			cryptoAlg = null;
		}

		/// <summary>
		/// データを暗号化する。
		/// </summary>
		/// <param name="data">Data.</param>
		/// <param name="transform">Transform.</param>
        public static string encrypt(string data, ICryptoTransform transform = null)
		{
			if(cryptoAlg == null){
				open ();
			}

			byte[] retBytes;

			using (MemoryStream msEncrypt = new MemoryStream())
			{
                // A transform passed in by the caller replaces the shared key's encryptor; without
                // one, a fresh encryptor is made from cryptoAlg.
                if (transform == null) { transform = createEncryptor(); }
					using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, transform , CryptoStreamMode.Write))
					{
						byte[] byteLog = Encoding.UTF8.GetBytes (data);
						csEncrypt.Write(byteLog, 0, byteLog.Length);
					}

				// Taken only after the CryptoStream is disposed, which flushes the final padded
				// block; reading it earlier would miss that block.
				retBytes = msEncrypt.ToArray ();
			}

			return Convert.ToBase64String(retBytes);
		}

		/**
		 * データを復号化する。
		 */
        public static string decrypt(string data, ICryptoTransform transform = null)
		{
			if(cryptoAlg == null){
				open ();
			}

			// Decoding sits outside the try, so invalid Base64 throws, while key or padding errors
			// during decryption return null.
			byte[] toBytes = Convert.FromBase64String (data);
			byte[] retBytes = null;

			//复合化出问题情况下要能够退出
			try{
				using (MemoryStream msDecrypt = new MemoryStream ()) {

                    if (transform == null) { transform = createDecryptor(); }

                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, transform, CryptoStreamMode.Write))
					{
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

		/// <summary>
		/// 暗号化（カスタムKeyを指定できるメソッド）
		/// </summary>
		/// <param name="data">Data.</param>
		/// <param name="customKey">Custom key.</param>
		public static string encrypt(string data, byte[] customKey)
		{
			byte[] retBytes;

			using (MemoryStream msEncrypt = new MemoryStream())
			{
				// Neither this overload nor the customKey decrypt touches cryptoAlg, so both work
				// without open.
				ICryptoTransform transform = Ceate(customKey).CreateEncryptor();
				using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, transform , CryptoStreamMode.Write))
				{
					byte[] byteLog = Encoding.UTF8.GetBytes (data);
					csEncrypt.Write(byteLog, 0, byteLog.Length);
				}

				retBytes = msEncrypt.ToArray ();
			}

			return Convert.ToBase64String(retBytes);
		}

		/// <summary>
		/// 復号（カスタムKeyを指定できるメソッド）
		/// </summary>
		/// <returns>The decrypt.</returns>
		/// <param name="data">Data.</param>
		/// <param name="customKey">Custom key.</param>
		public static string decrypt(byte[] data, byte[] customKey)
		{
			// Takes raw cipher bytes; decryptForBase64 decodes Base64 text first and then
			// delegates here.
			byte[] toBytes = data;
			byte[] retBytes = null;

			//复合化出问题情况下要能够退出
			try{
				using (MemoryStream msDecrypt = new MemoryStream ()) {

					ICryptoTransform transform = Ceate(customKey).CreateDecryptor();

					using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, transform, CryptoStreamMode.Write))
					{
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

		/// <summary>
		/// 復号（カスタムKeyを指定できるメソッド）<br />
		/// Base64もデコードする<br />
		/// </summary>
		/// <returns>The decrypt.</returns>
		/// <param name="base64Str">Base64 string.</param>
		/// <param name="customKey">Custom key.</param>
		public static string decryptForBase64(string base64Str, byte[] customKey)
		{
			return decrypt(Convert.FromBase64String (base64Str), customKey);
		}

		/// <summary>
		/// Handle returned by encryptAsync and decryptAsync; the worker thread writes Progress,
		/// Result and Except into it while the caller may poll them.
		/// </summary>
		public sealed class Async
		{
			/// <summary>
			/// Checked by the worker between steps; once it is cancelled, the worker sets Progress
			/// to 1.0 and exits without calling the callback, and depending on the step Result may
			/// or may not already be set.
			/// </summary>
			public CancellableSignal Signal;
			/// <summary>
			/// get progress.
			/// </summary>
			public float Progress;
			public Thread Thread;
			public string Result;
			/// <summary>
			/// Set only by the decryption worker when the stream work throws; encryption leaves it
			/// null.
			/// </summary>
			public Exception Except;
		}

		/// <summary>
		/// Bundles the input, transform, callback and handle into the single object a
		/// ParameterizedThreadStart accepts.
		/// </summary>
		sealed class Param
		{
			public string data;
			public ICryptoTransform transform;
			public Action<string, Exception> callback;
			public Async a;
		}

		/// <summary>
		/// Worker for encryptAsync: it steps Progress through 0.1, 0.2, 0.4, 0.6, 0.8 and 1.0,
		/// checking the signal after each step, then Base64-encodes the cipher bytes into Result.
		/// It has no try/catch, so it never sets Except.
		/// </summary>
		static ParameterizedThreadStart buf  = (object p) =>
		{
			Param a = (Param)p;

			byte[] ret;

			using (MemoryStream ms = new MemoryStream())
			{
				a.a.Progress = 0.1f;
				if(CancellableSignal.IsCanceled(a.a.Signal))
				{
					a.a.Progress = 1.0f;
					return;
				}

				using (CryptoStream cs = new CryptoStream(ms, a.transform , CryptoStreamMode.Write))
				{
					a.a.Progress = 0.2f;
					if(CancellableSignal.IsCanceled(a.a.Signal))
					{
						a.a.Progress = 1.0f;
						return;
					}

					byte[] b = Encoding.UTF8.GetBytes (a.data);

					a.a.Progress = 0.4f;
					if(CancellableSignal.IsCanceled(a.a.Signal))
					{
						a.a.Progress = 1.0f;
						return;
					}

					cs.Write(b, 0, b.Length);

					a.a.Progress = 0.6f;
					if(CancellableSignal.IsCanceled(a.a.Signal))
					{
						a.a.Progress = 1.0f;
						return;
					}
				}

				// Here the CryptoStream has already been disposed, so ms holds the complete
				// ciphertext.
				ret = ms.ToArray ();

				a.a.Progress = 0.8f;
				if(CancellableSignal.IsCanceled(a.a.Signal))
				{
					a.a.Progress = 1.0f;
					return;
				}
			}

			a.a.Result = Convert.ToBase64String (ret);
			a.a.Progress = 1.0f;
			if(CancellableSignal.IsCanceled(a.a.Signal))
			{
				a.a.Progress = 1.0f;
				return;
			}

			// The callback runs on this worker thread, not on the caller's thread.
			if(a.callback != null)
			{
				a.callback (a.a.Result, a.a.Except);
			}
		};

		/// <summary>
		/// Worker for decryptAsync: it Base64-decodes first, outside the try, then decrypts and
		/// UTF-8 decodes into Result, with Progress going from 0.2 to 1.0.
		/// </summary>
		static ParameterizedThreadStart bug = (object p) =>
		{
			Param a = (Param)p;

			byte[] b = Convert.FromBase64String (a.data);

			a.a.Progress = 0.2f;
			if(CancellableSignal.IsCanceled(a.a.Signal))
			{
				a.a.Progress = 1.0f;
				return;
			}

			byte[] ret = null;
			try{
				using (MemoryStream ms = new MemoryStream ()) {
					a.a.Progress = 0.3f;
					if(CancellableSignal.IsCanceled(a.a.Signal))
					{
						a.a.Progress = 1.0f;
						return;
					}

					using (CryptoStream cs = new CryptoStream(ms, a.transform, CryptoStreamMode.Write))
					{
						a.a.Progress = 0.4f;
						if(CancellableSignal.IsCanceled(a.a.Signal))
						{
							a.a.Progress = 1.0f;
							return;
						}

						cs.Write (b, 0, b.Length);

						a.a.Progress = 0.6f;
						if(CancellableSignal.IsCanceled(a.a.Signal))
						{
							a.a.Progress = 1.0f;
							return;
						}
					}

					ret = ms.ToArray ();

					a.a.Progress = 0.8f;
					if(CancellableSignal.IsCanceled(a.a.Signal))
					{
						a.a.Progress = 1.0f;
						return;
					}
				}
			}catch(Exception e){
				// On a decryption error Progress still reaches 1.0, and unless cancelled the
				// callback gets a null Result together with the exception.
				a.a.Except = e;
				a.a.Progress = 1.0f;
				if(CancellableSignal.IsCanceled(a.a.Signal))
				{
					a.a.Progress = 1.0f;
					return;
				}
				if(a.callback != null)
				{
					a.callback (a.a.Result, a.a.Except);
				}
				return;
			}

			a.a.Result = Encoding.UTF8.GetString (ret);
			a.a.Progress = 1.0f;
			if(CancellableSignal.IsCanceled(a.a.Signal))
			{
				a.a.Progress = 1.0f;
				return;
			}

			if(a.callback != null)
			{
				a.callback (a.a.Result, a.a.Except);
			}
		};

		/// <summary>
		/// 暗号化処理（別スレッド）
		/// </summary>
		/// <returns>The async.</returns>
		/// <param name="signal">Signal.</param>
		/// <param name="data">Data.</param>
		public static Async encryptAsync(CancellableSignal signal, string data_, Action<string, Exception> callback = null)
		{
			if(cryptoAlg == null){
				open ();
			}

			Param p = new Param ();
			p.data = data_;
			p.transform = createEncryptor ();
			p.callback = callback;
			p.a = new Async ();
			p.a.Signal = signal;
			// A new thread per call; the transform is also created per call, so concurrent calls
			// never share an encryptor.
			p.a.Thread = new Thread (buf);
			p.a.Thread.Priority = ThreadPriority.Highest;
			p.a.Thread.Start (p);

			return p.a;
		}

		/// <summary>
		/// 復号化処理（別スレッド）
		/// </summary>
		/// <returns>The decrypt async.</returns>
		/// <param name="signal">Signal.</param>
		/// <param name="data">Data.</param>
		public static Async decryptAsync(CancellableSignal signal, string data_, Action<string, Exception> callback = null)
		{
			if(cryptoAlg == null){
				open ();
			}

			Param p = new Param ();
			p.data = data_;
			// The decryptor comes from the shared key, so the data has to be ciphertext made with
			// that same key, as by encrypt or encryptAsync.
			p.transform = createDecryptor ();
			p.callback = callback;
			p.a = new Async ();
			p.a.Signal = signal;
			p.a.Thread = new Thread (bug);
			p.a.Thread.Priority = ThreadPriority.Highest;
			p.a.Thread.Start (p);

			return p.a;
		}

		/// <summary>
		/// 暗号化した文字列を得るための関数。
		/// </summary>
		public static ICryptoTransform createEncryptor()
		{
			if(cryptoAlg == null){
				open ();
			}

			// Each call returns a new transform from the shared algorithm, opening it first if
			// needed.
			return cryptoAlg.CreateEncryptor ();
		}

		/// <summary>
		/// 復号化した文字列を得るための関数。
		/// </summary>
		public static ICryptoTransform createDecryptor()
		{
			if(cryptoAlg == null){
				open ();
			}

			return cryptoAlg.CreateDecryptor ();
		}

	}

}
