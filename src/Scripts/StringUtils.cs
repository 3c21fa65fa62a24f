/*
 * Builds random alphanumeric strings and encrypts text to Base64 with AES in CBC mode under a
 * fixed key and IV.
 */
using System;
using System.Security.Cryptography;
using System.Text;

public class StringUtils {

	private const string PASSWORD_CHARS = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

	// 暗号化の鍵（32バイト）と初期化ベクトル（16バイト）
	private const string ENCRYPT_KEY = "BaccarattaQ-Facebook-Password-Ky";
	private const string ENCRYPT_IV = "BaccarattaQ-IV16";

	// 英数字のランダムな文字列
	public static string GeneratePassword(int length) {
		StringBuilder password = new StringBuilder(length);
		for (int i = 0; i < length; i++) {
			// Range with int arguments excludes the upper bound, so the index runs from 0 to 61
			// and covers all 62 characters.
			password.Append(PASSWORD_CHARS[UnityEngine.Random.Range(0, PASSWORD_CHARS.Length)]);
		}
		return password.ToString();
	}

	// 文字列を暗号化して Base64 にする。同じ文字列からは常に同じ結果（Facebook ユーザーのパスワード）。
	// Rijndael の 256 ビットブロックは .NET にないため、鍵 256 ビットの AES（Rijndael の 128 ビットブロック）を使う。
	public static string EncryptRJ256(string plainText) {
		using (Aes aes = Aes.Create()) {
			// The key must encode to 32 bytes and the IV to 16 bytes in UTF-8, or the setters
			// throw.
			aes.Key = Encoding.UTF8.GetBytes(ENCRYPT_KEY);
			aes.IV = Encoding.UTF8.GetBytes(ENCRYPT_IV);
			aes.Mode = CipherMode.CBC;
			aes.Padding = PaddingMode.PKCS7;
			byte[] plain = Encoding.UTF8.GetBytes(plainText);
			using (ICryptoTransform encryptor = aes.CreateEncryptor()) {
				return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
			}
		}
	}
}
