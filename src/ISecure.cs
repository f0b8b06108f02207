namespace secure
{
	/// <summary>
	/// Contract for reading an encrypted file back as plain text.
	/// </summary>
	public interface ISecure
	{
		/// <summary>
		/// Decrypts the file and gives back its plain text.
		/// </summary>
		/// <param name="fileName">encrypted file</param>
		/// <param name="strPlain">receives the decrypted text</param>
		/// <param name="key">24-byte key</param>
		/// <param name="iv">8-byte initialisation vector</param>
		void DecryptFile(string fileName, ref string strPlain, byte[] key, byte[] iv);
	}
}
