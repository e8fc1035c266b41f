/*
 * Byte helpers for the connector: hex keys to bytes, AES encryption of stored data with the shared
 * key (a fresh IV in front of each cipher text), and the epoch time in seconds.
 */
using System;
using System.Security.Cryptography;

namespace TorroVel {
	public static class Encryption {
		public static byte[] StringToByteArray(string hex) {
			return Convert.FromHexString(hex);
		}

		public static long GetEpochTimestamp() {
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		public static byte[] Encrypt(byte[] data, byte[] key) {
			using(Aes aes = Aes.Create()) {
				aes.Key = key;
				byte[] iv = aes.IV;
				byte[] cipher = aes.EncryptCbc(data, iv);
				byte[] result = new byte[iv.Length + cipher.Length];
				iv.CopyTo(result, 0);
				cipher.CopyTo(result, iv.Length);
				return result;
			}
		}

		public static byte[] Decrypt(byte[] data, byte[] key) {
			using(Aes aes = Aes.Create()) {
				aes.Key = key;
				int ivLength = aes.BlockSize / 8;
				return aes.DecryptCbc(new ReadOnlySpan<byte>(data, ivLength, data.Length - ivLength), new ReadOnlySpan<byte>(data, 0, ivLength));
			}
		}
	}
}
