using System;
using System.Text;
using System.Security.Cryptography;

namespace CalleFen.Platform.StorageServer.Helpers
{
	/// <summary>
	/// EncryptHelper class.
	/// </summary>
	internal static class EncryptHelper
	{
		/// <summary>
		/// Marks strings produced by Encrypt; Decrypt only unprotects text that starts with this
		/// marker.
		/// </summary>
		const string EncodePrefix = "DVMP";

		/// <summary>
		/// LocalMachine scope: any process on the same machine can unprotect the data, and no other
		/// machine can.
		/// </summary>
		public static byte[] Encrypt(byte[] data)
		{
			// Шифруем с помощью ProtectedData
			return ProtectedData.Protect(data, null, DataProtectionScope.LocalMachine);
		}

		public static byte[] Decrypt(byte[] data)
		{
			// Рашифровываем с помощью ProtectedData
			return ProtectedData.Unprotect(data, null, DataProtectionScope.LocalMachine);
		}

		/// <summary>
		/// Output is the marker followed by the Base64 of the protected UTF-16 bytes.
		/// </summary>
		public static string Encrypt(string s)
		{
			// Преобразуем строку в массив байт
			var bytes = Encoding.Unicode.GetBytes(s);

			// Шифруем
			var btext = Encrypt(bytes);

			// Преобразуем зашифрованное в строку
			return EncodePrefix + Convert.ToBase64String(btext);
		}

		/// <summary>
		/// Text without the marker comes back unchanged, so plain values read the same way as
		/// protected ones.
		/// </summary>
		public static string Decrypt(string s)
		{
			if (s.StartsWith(EncodePrefix))
			{
				// Преобразуем строку в массив байт
				var btext = Convert.FromBase64String(s.Substring(EncodePrefix.Length));

				// Рашифровываем
				var data = Decrypt(btext);

				// Преобразуем расшифрованное в строку
				s = Encoding.Unicode.GetString(data);
			}
			return s;
		}
	}
}
