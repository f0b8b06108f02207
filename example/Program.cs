/*
 * Builds an XML resource document with two control rows and one PNG row, encrypts it with
 * TripleDES into a temp file, then opens that file with CResourceHandler and prints every field of
 * each control row through IResource. It then reads the logo back as a Bitmap. Last, it asks for
 * an id that no row has and prints the numeric error code from the front of the exception's
 * Source.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using resource_handler;

namespace example
{
	/// <summary>
	/// Writes a small encrypted resource file and reads it back through IResource, as a caller does.
	/// </summary>
	public static class Program
	{
		public static void Main()
		{
			MemoryStream png = new MemoryStream();
			// The 16x8 PNG bytes become the logo row's base64 value, and its type element says
			// png, so GetObject("logo") is expected to return a Bitmap of that size.
			new Bitmap(16, 8).Save(png, ImageFormat.Png);
			string xml = "<resources>" +
				"<data><name>okButton</name><value>OK</value><controlwidth>75</controlwidth><controlheight>23</controlheight><labelwidth>0</labelwidth><labelheight>0</labelheight><spacer>6</spacer><tooltip>Accept the changes</tooltip></data>" +
				"<data><name>userName</name><value>User name</value><controlwidth>120</controlwidth><controlheight>20</controlheight><labelwidth>80</labelwidth><labelheight>13</labelheight><spacer>4</spacer><tooltip>Your login name</tooltip></data>" +
				"<data><name>logo</name><value>" + Convert.ToBase64String(png.ToArray()) + "</value><type>png</type></data>" +
				"</resources>";

			// The resource file is the XML encrypted with TripleDES under CResourceHandler's key and IV.
			string path = Path.Combine(Path.GetTempPath(), "example_resources.dat");
			// Disposing the CryptoStream writes the final padded block and closes the file, so the
			// handler below reads the complete ciphertext.
			using (TripleDES tripleDes = TripleDES.Create())
			using (CryptoStream cryptoStream = new CryptoStream(File.Create(path), tripleDes.CreateEncryptor(Encoding.ASCII.GetBytes("REPLACE_WITH_24CHAR_KEY!"), Encoding.ASCII.GetBytes("IV_8CHAR")), CryptoStreamMode.Write))
			{
				byte[] bytes = Encoding.UTF8.GetBytes(xml);
				cryptoStream.Write(bytes, 0, bytes.Length);
			}

			IResource resource = new CResourceHandler(path, false);
			foreach (string id in new[] { "okButton", "userName" })
			{
				Console.WriteLine("{0}: value '{1}', control {2}x{3}, label {4}x{5}, spacer {6}, tooltip '{7}'", id,
					resource.GetString(id), resource.GetControlWidth(id), resource.GetControlHeight(id),
					resource.GetLabelWidth(id), resource.GetLabelHeight(id), resource.GetSpacer(id), resource.GetToolTip(id));
			}
			Console.WriteLine("logo: Bitmap {0}", ((Bitmap)resource.GetObject("logo")).Size);
			try
			{
				resource.GetObject("missing");
			}
			catch (Exception e)
			{
				// A CCustomException Source has the form "code|source", so index 0 is the number;
				// a Source without a pipe prints whole.
				Console.WriteLine("missing: error code {0}", e.Source.Split('|')[0]);
			}
		}
	}
}
