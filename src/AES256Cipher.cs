using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// AES-256-CBC for the server protocol. The key is the 32 bytes of the key string, a fresh IV leads
/// each message and the whole is Base64, so the text is plain ASCII.
/// </summary>
public class AES256Cipher
{
	const int IV_SIZE = 16;

	static Aes Create(string _key)
	{
		Aes aes = Aes.Create();
		aes.Key = Encoding.UTF8.GetBytes(_key);
		return aes;
	}

	public static string AES_encrypt(string _input, string _key)
	{
		using (Aes aes = Create(_key))
		{
			byte[] iv = RandomNumberGenerator.GetBytes(IV_SIZE);
			byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(_input), iv);
			byte[] all = new byte[IV_SIZE + cipher.Length];
			iv.CopyTo(all, 0);
			cipher.CopyTo(all, IV_SIZE);
			return Convert.ToBase64String(all);
		}
	}

	/// <summary>
	/// Returns null for text that is not such a message.
	/// </summary>
	public static string AES_decrypt(string _input, string _key)
	{
		try
		{
			byte[] all = Convert.FromBase64String(_input);
			using (Aes aes = Create(_key))
			{
				byte[] plain = aes.DecryptCbc(new ReadOnlySpan<byte>(all, IV_SIZE, all.Length - IV_SIZE), new ReadOnlySpan<byte>(all, 0, IV_SIZE));
				return Encoding.UTF8.GetString(plain);
			}
		}
		catch (Exception e) when (e is FormatException || e is CryptographicException || e is ArgumentException)
		{
			return null;
		}
	}
}
