/*
 * Each test writes its rows inside a resources element and encrypts them into a temp file with the
 * same TripleDES key and IV. It then opens the file with CResourceHandler and checks results
 * through IResource, or checks the error code that Code cuts from an exception's Source. The first
 * test expects 2627 for a missing file and 2625 for an unencrypted one. The second expects each
 * text getter to return its own element of the asked row, and an empty string for an unknown name
 * or a missing element. The third expects GetObject to give a Bitmap or an ImageListStreamer, and
 * 2626 for anything else.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using custom_exception;
using resource_handler;
using Xunit;

namespace tests
{
	/// <summary>
	/// Tests CResourceHandler on resource files written and encrypted as a caller's tool does.
	/// </summary>
	public class CResourceHandlerTests
	{
		#region helpers

		/// <summary>
		/// Encrypts the text with TripleDES under CResourceHandler's key and IV into a new file.
		/// </summary>
		private static string WriteEncrypted(string text)
		{
			// GetTempFileName creates an empty file, and File.Create then truncates and reopens it
			// for the ciphertext.
			string path = Path.GetTempFileName();
			using (TripleDES tripleDes = TripleDES.Create())
			using (FileStream fileStream = File.Create(path))
			using (CryptoStream cryptoStream = new CryptoStream(fileStream, tripleDes.CreateEncryptor(Encoding.ASCII.GetBytes("REPLACE_WITH_24CHAR_KEY!"), Encoding.ASCII.GetBytes("IV_8CHAR")), CryptoStreamMode.Write))
			{
				byte[] bytes = Encoding.UTF8.GetBytes(text);
				cryptoStream.Write(bytes, 0, bytes.Length);
			}
			return path;
		}

		private static IResource Open(string rows)
		{
			return new CResourceHandler(WriteEncrypted("<resources>" + rows + "</resources>"), false);
		}

		/// <summary>
		/// Rows with an empty type element carry their object as base64 BinaryFormatter bytes,
		/// which this produces.
		/// </summary>
		private static string Serialized(object graph)
		{
			MemoryStream memoryStream = new MemoryStream();
			new BinaryFormatter().Serialize(memoryStream, graph);
			return Convert.ToBase64String(memoryStream.ToArray());
		}

		private static string Code(Exception e)
		{
			// For example, a Source of "2626|x" gives "2626".
			return e.Source.Split('|')[0];
		}

		/// <summary>
		/// Stands in the file as an ImageListStreamer with its "Data" bytes.
		/// </summary>
		[Serializable]
		private class ImageListPayload : ISerializable
		{
			/// <summary>
			/// SetType records ImageListStreamer as the serialized type, so deserializing builds an
			/// ImageListStreamer from the empty "Data" bytes instead of this class.
			/// </summary>
			public void GetObjectData(SerializationInfo info, StreamingContext context)
			{
				info.SetType(typeof(ImageListStreamer));
				info.AddValue("Data", new byte[0]);
			}
		}

		#endregion helpers

		[Fact]
		public void LoadGivesCode2627ForMissingFileAnd2625ForUnreadableFile()
		{
			Open("<data><name>a</name><value>A</value></data>");

			string missing = Path.GetTempFileName();
			// Deleting the fresh temp file leaves a path that is sure not to exist.
			File.Delete(missing);
			Assert.Equal("2627", Code(Assert.Throws<CCustomException>(() => new CResourceHandler(missing, false))));

			string plain = Path.GetTempFileName();
			File.WriteAllText(plain, "<resources><data><name>a</name></data></resources>");
			// Plain XML is not valid TripleDES ciphertext, so decrypting it fails. Any exception
			// type passes, but its code must be 2625.
			Assert.Equal("2625", Code(Assert.ThrowsAny<Exception>(() => new CResourceHandler(plain, false))));
		}

		[Fact]
		public void TextGettersGiveTheirOwnColumnOfTheRowAsked()
		{
			IResource resource = Open(
				"<data><name>a</name><value>A</value><controlwidth>11</controlwidth><controlheight>12</controlheight><labelwidth>13</labelwidth><labelheight>14</labelheight><spacer>15</spacer><tooltip>tipA</tooltip></data>" +
				"<data><name>b</name><value>B</value><controlwidth>21</controlwidth><controlheight>22</controlheight><labelwidth>23</labelwidth><labelheight>24</labelheight><spacer>25</spacer><tooltip>tipB</tooltip></data>");
			// The getters are listed in element order, so the expected arrays below line up with
			// them position by position.
			Func<string, string>[] getters = { resource.GetString, resource.GetControlWidth, resource.GetControlHeight, resource.GetLabelWidth, resource.GetLabelHeight, resource.GetSpacer, resource.GetToolTip };

			Assert.Equal(new[] { "A", "11", "12", "13", "14", "15", "tipA" }, Array.ConvertAll(getters, get => get("a")));
			Assert.Equal(new[] { "B", "21", "22", "23", "24", "25", "tipB" }, Array.ConvertAll(getters, get => get("b")));
			Assert.All(getters, get => Assert.Equal("", get("none")));
			// This row has no tooltip element, and the getter still returns an empty string rather
			// than throwing.
			Assert.Equal("", Open("<data><name>a</name><value>A</value></data>").GetToolTip("a"));
		}

		[Fact]
		public void GetObjectGivesBitmapOrImageListAndCode2626OnFailure()
		{
			MemoryStream png = new MemoryStream();
			new Bitmap(3, 2).Save(png, ImageFormat.Png);
			IResource resource = Open(
				"<data><name>picture</name><value>" + Convert.ToBase64String(png.ToArray()) + "</value><type>png</type></data>" +
				"<data><name>list</name><value>" + Serialized(new ImageListPayload()) + "</value><type /></data>" +
				"<data><name>other</name><value>" + Serialized(new System.Collections.ArrayList()) + "</value><type /></data>");

			Assert.Equal(new Size(3, 2), Assert.IsType<Bitmap>(resource.GetObject("picture")).Size);
			Assert.IsType<ImageListStreamer>(resource.GetObject("list"));
			Assert.Equal("2626", Code(Assert.ThrowsAny<Exception>(() => resource.GetObject("none"))));
			// An ArrayList deserializes, but it is neither a PNG nor an image list, so the test
			// expects code 2626 here too.
			Assert.Equal("2626", Code(Assert.ThrowsAny<Exception>(() => resource.GetObject("other"))));
		}
	}
}
