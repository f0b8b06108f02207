using System.IO;
using System.Security.Cryptography;

namespace secure
{
	/// <summary>
	/// Decrypts files written with TripleDES (CBC, PKCS7 padding).
	/// </summary>
	public class CEncodeDecode:ISecure
	{
		#region ISecure Members

		/// <summary>
		/// Reads the whole file through a TripleDES decryptor and gives back its text.
		/// </summary>
		/// <param name="fileName">encrypted file</param>
		/// <param name="strPlain">receives the decrypted text</param>
		/// <param name="key">24-byte key</param>
		/// <param name="iv">8-byte initialisation vector</param>
		public void DecryptFile(string fileName, ref string strPlain, byte[] key, byte[] iv)
		{
			using (TripleDES tripleDes = TripleDES.Create())
			using (FileStream fileStream = File.OpenRead(fileName))
			using (CryptoStream cryptoStream = new CryptoStream(fileStream, tripleDes.CreateDecryptor(key, iv), CryptoStreamMode.Read))
			using (StreamReader streamReader = new StreamReader(cryptoStream))
			{
				strPlain = streamReader.ReadToEnd();
			}
		}

		#endregion ISecure Members
	}
}
