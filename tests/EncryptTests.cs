/*
 * Checks that AES-256 with a 32-character key hides the plain text and decrypts back to it,
 * including non-ASCII characters.
 */
using Xunit;

/// <summary>
/// AES-256 with a 32-byte key.
/// </summary>
public class EncryptTests
{
	[Fact]
	public void Encrypt_RoundTripWith32ByteKey()
	{
		const string key = "0123456789abcdef0123456789abcdef";
		const string text = "ID,TextID\n1,200,1:3,10:30\nü ж 한";

		string hidden = Encrypt.AESEncrypt256(text, key);

		Assert.DoesNotContain("TextID", hidden);
		Assert.Equal(text, Encrypt.AESDecrypt256(hidden, key));
	}
}
