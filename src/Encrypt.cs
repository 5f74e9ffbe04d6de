/*
 * Encrypts text with AES in CBC mode with PKCS7 padding and returns Base64; AESDecrypt256 reverses
 * this. The key is the UTF-8 bytes of the given string, so it must encode to 16, 24 or 32 bytes or
 * the Key setter throws. Both methods set the same fixed IV, so the same text and key always give
 * the same output.
 */
using System.Security.Cryptography;
using System.IO;
using System.Text;
using System;

public class Encrypt
{
	public Encrypt()
	{
	}

	public static string AESEncrypt256(string Input, string key)
	{
		RijndaelManaged aes = new RijndaelManaged();
		aes.KeySize = 256;
		aes.BlockSize = 128;
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;
		aes.Key = Encoding.UTF8.GetBytes(key);
		aes.IV = new byte[16];

		ICryptoTransform encryptor = aes.CreateEncryptor(aes.Key, aes.IV);
		byte[] encrypted = null;

		using (var mStream = new MemoryStream())
		{
			using (var cStream = new CryptoStream( mStream, encryptor, CryptoStreamMode.Write))
			{
				byte[] toEncryptBytes = Encoding.UTF8.GetBytes(Input);

				cStream.Write(toEncryptBytes, 0, toEncryptBytes.Length);
			}
			// Leaving the CryptoStream's using block flushes the final padded block, so the memory
			// stream is read only after that block closes.
			encrypted = mStream.ToArray();
		}

		string enc = Convert.ToBase64String(encrypted);

		return enc;
	}

	public static string AESDecrypt256(string Input, string key)
	{
		RijndaelManaged aes = new RijndaelManaged();
		aes.KeySize = 256;
		aes.BlockSize = 128;
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;
		aes.Key = Encoding.UTF8.GetBytes(key);
		aes.IV = new byte[16];

		ICryptoTransform decryptor = aes.CreateDecryptor();
		byte[] decrypted = null;

		using (var mStream = new MemoryStream())
		{
			using (var cStream = new CryptoStream( mStream, decryptor, CryptoStreamMode.Write))
			{
				byte[] toDecryptBytes = Convert.FromBase64String(Input);

				cStream.Write(toDecryptBytes, 0, toDecryptBytes.Length);
			}
			decrypted = mStream.ToArray();
		}

		string dec = Encoding.UTF8.GetString(decrypted);

		return dec;
	}
}
