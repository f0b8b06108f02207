/*
 * Loads an encrypted XML resource file into a DataSet at construction and answers per-field
 * lookups from it. The constructor decrypts the file to a string, reads it as XML and builds a
 * DataView over the "data" table sorted on its name column, so every getter finds its row with
 * DataView.Find on the field id. The string getters each return one column of the matched row, or
 * an empty string when the lookup fails. GetObject decodes the row's base64 value into either a
 * bitmap or an image list streamer, and its failures, like the constructor's, are rethrown with an
 * error number added to the exception source.
 */
using System;
using System.Data;
using System.Xml;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace resource_handler
{	
	/// <summary>
	/// Resource handler.
    /// </summary>
    public class CResourceHandler:IResource
    {
		#region constants

        private const string DATA = "data";
        private const string NAME = "name";
		private const string OPEN_BRACKET_AT = "[@";
		private const string EQUALS_DASH = "='";
		private const string DASH_CLOSE_BRACKET = "']";
		private const string RESOURCE_CONTROLWIDTH = "controlwidth";
		private const string RESOURCE_CONTROLHEIGHT = "controlheight";
		private const string RESOURCE_LABELWIDTH = "labelwidth";
		private const string RESOURCE_LABELHEIGHT = "labelheight";
		private const string RESOURCE_VALUE = "value";
		private const string RESOURCE_SPACER = "spacer";
		private const string RESOURCE_TYPE = "type";
		private const string RESOURCE_TOOLTIP = "tooltip";
        private const string STR_RESOURCE = "ResourceHandler";
		private const string DOUBLE_SLASH = "//";
		
		private const string KEY = "REPLACE_WITH_24CHAR_KEY!";		//24 chars
		private const string IV = "IV_8CHAR";						//8  chars
		private const string PIPE = "|";
		private const string RESOURCE_HANDLER = "Resource Handler";
		private const string COMMA_SPACE = ", ";

		#endregion constants

		#region private members

		private bool mirrored;
		private DataSet dataSet;
		private DataView dataView;		//Get values from xml file.
	
		#endregion private members

		#region constructor

		/// <summary>
		/// The CResourceHandler.Constructor
		/// </summary>
		/// <param name="resourceFileName">resource file</param>
		public CResourceHandler(string resourceFileName, bool mirrored)
		{			
			// Everything the getters read is built here, so a failed construction leaves no usable
			// instance.
			try
			{
				this.mirrored = mirrored;

				secure.ISecure iSecure = new secure.CEncodeDecode();
                string strXml = string.Empty;
				XmlTextReader xmlResource;

				// A missing file raises custom error 2627 before any decryption is attempted.
				if (!File.Exists(resourceFileName))
				{
					custom_exception.CCustomException customException = new
                        custom_exception.CCustomException(2627,RESOURCE_HANDLER,this.GetType().ToString() + COMMA_SPACE + "CResourceHandler",System.Environment.StackTrace);
					throw customException;
				}

                //Decrypt the Resource file and loads
                //it into a stream..
				iSecure.DecryptFile(resourceFileName, ref strXml, System.Text.Encoding.ASCII.GetBytes(KEY), System.Text.Encoding.ASCII.GetBytes(IV));
                // DecryptFile fills strXml through its ref argument, and the plain XML is then
                // read from memory rather than from disk.
                xmlResource = new XmlTextReader(new System.IO.StringReader(strXml));

                dataSet = new DataSet("Resource_DataSet");
                dataSet.ReadXml(xmlResource);

				// The sort key must be the name column because every getter calls Find, which
				// searches only the sort column. The row state flags also include rows that have
				// been added or modified after loading.
				dataView = new DataView(dataSet.Tables[DATA], "", NAME, DataViewRowState.CurrentRows | DataViewRowState.ModifiedCurrent | DataViewRowState.Added);
			}
			catch(custom_exception.CCustomException customException)
			{
				// Rethrown as is so that the general handler below does not add a second error
				// number to it.
				throw customException;
			}
			catch(Exception e)
			{
                // Other failures, such as a bad decryption or malformed XML, get "2625|" put in
                // front of Source unless CheckErrorIDExsists reports one already. For example, a
                // source of "System.Xml" becomes "2625|System.Xml".
                if (!custom_exception.CCustomException.CheckErrorIDExsists(e))
                {
                    e.Source = "2625" + PIPE + e.Source;
                }
                custom_exception.CCustomException.Rethrow(e);
			}
		}

		#endregion constructor

		#region IResource Members

		/// <summary>
		/// The Object value.
		/// </summary>
		/// <param name="fieldId">fieldId</param>
		/// <returns></returns>
		public object GetObject(string fieldId)
		{
			object objImageOrImageList = null;
			try
			{
				string fieldType = string.Empty;
				string fieldValue = string.Empty;

				// Find returns -1 when no row has this name, and with duplicate names it returns
				// one of the matching rows.
				int index = dataView.Find(fieldId);

				if (index != -1) 
				{
					fieldType = dataView[index][RESOURCE_TYPE].ToString();
					fieldValue=dataView[index][RESOURCE_VALUE].ToString();
				}

				// An unknown field leaves both strings empty, so zero bytes are decoded. With no
				// type the code takes the deserializer path, which throws on the empty stream, and
				// the exception is rethrown with 2626.
				byte[] binaryData = Convert.FromBase64String(fieldValue); 
					
				MemoryStream memoryStream = new MemoryStream(binaryData);
					
				// Any non-empty type value selects the image path, whatever its text.
				if(!fieldType.Equals(string.Empty))
				{
					// The bitmap is copied from the stream image, which is then disposed, before
					// the stream is closed below.
					using (Image streamImage = Image.FromStream(memoryStream))
					{
						objImageOrImageList = new Bitmap(streamImage);
					}
				}
				else
				{				
					BinaryFormatter binaryFormatter = new BinaryFormatter();
					// The binder limits deserialization to ImageListStreamer, so the cast below
					// only sees that type.
					binaryFormatter.Binder = new ImageListStreamerBinder();
					objImageOrImageList = (ImageListStreamer)binaryFormatter.Deserialize(memoryStream);
				}

				memoryStream.Close();	
			}
			catch(Exception e)
			{
                if (!custom_exception.CCustomException.CheckErrorIDExsists(e))
                {
                    // Same numbering scheme as the constructor, with 2626 marking a failure in
                    // this method.
                    e.Source = "2626" + PIPE + e.Source;
                }
                custom_exception.CCustomException.Rethrow(e);
			}
			return objImageOrImageList;
		}
	
		/// <summary>
		/// The string value.
		/// </summary>
		/// <param name="fieldId">fieldId</param>
		/// <returns></returns>
		public string GetString(string fieldId)
		{
			string strObject = string.Empty;
			try
			{
				// Each string getter follows this pattern and differs only in the column it reads.
				int index = dataView.Find(fieldId);
				if (index != -1) 
				{
					// A DBNull cell gives an empty string through ToString.
					strObject = dataView[index][RESOURCE_VALUE].ToString();
				}		
			}
			catch (Exception)
			{
				// Every exception, including one for a column missing from the table, is
				// swallowed. Callers therefore cannot tell a failure from a genuinely empty value.
				strObject = string.Empty;
			}
			return strObject;
		}
		
		/// <summary>
		/// The control width value.
		/// </summary>
		/// <param name="fieldId">fieldId</param>
		/// <returns></returns>
		public string GetControlWidth(string fieldId)
		{
			string strObject = string.Empty;
			try
			{
				int index = dataView.Find(fieldId);
				if (index != -1) 
				{
					// Sizes are returned as text, so callers do the parsing, for example "120" to
					// 120.
					strObject = dataView[index][RESOURCE_CONTROLWIDTH].ToString();
				}		
			}
			catch (Exception)
			{
				strObject = string.Empty;
			}
			return strObject;
		}

		/// <summary>
		/// The control height value.
		/// </summary>
		/// <param name="fieldId">fieldId</param>
		/// <returns></returns>
		public string GetControlHeight(string fieldId)
		{
			string strObject = string.Empty;
			try
			{
				int index = dataView.Find(fieldId);
				if (index != -1) 
				{
					strObject = dataView[index][RESOURCE_CONTROLHEIGHT].ToString();
				}		
			}
			catch (Exception)
			{
				strObject = string.Empty;
			}
			return strObject;
		}

		/// <summary>
		/// The label width value.
		/// </summary>
		/// <param name="fieldId">fieldId</param>
		/// <returns></returns>
		public string GetLabelWidth(string fieldId)
		{
			string strObject = string.Empty;
			try
			{
				int index = dataView.Find(fieldId);
				if (index != -1) 
				{
					strObject = dataView[index][RESOURCE_LABELWIDTH].ToString();
				}		
			}
			catch (Exception)
			{
				strObject = string.Empty;
			}
			return strObject;
		}

		/// <summary>
		/// The label height value.
		/// </summary>
		/// <param name="fieldId">fieldId</param>
		/// <returns></returns>
		public string GetLabelHeight(string fieldId)
		{
			string strObject = string.Empty;
			try
			{
				int index = dataView.Find(fieldId);
				if (index != -1) 
				{
					strObject = dataView[index][RESOURCE_LABELHEIGHT].ToString();
				}		
			}
			catch (Exception)
			{
				strObject = string.Empty;
			}
			return strObject;
		}

		/// <summary>
		/// The spacer value.
		/// </summary>
		/// <param name="fieldId">fieldId</param>
		/// <returns></returns>
		public string GetSpacer(string fieldId)
		{
			string strObject = string.Empty;
			try
			{
				int index = dataView.Find(fieldId);
				if (index != -1) 
				{
					// Read and returned unparsed, the same as the size columns.
					strObject = dataView[index][RESOURCE_SPACER].ToString();
				}		
			}
			catch (Exception)
			{
				strObject = string.Empty;
			}
			return strObject;
		}

		/// <summary>
		/// The tooltip value.
		/// </summary>
		/// <param name="fieldId">fieldId</param>
		/// <returns></returns>
		public string GetToolTip(string fieldId)
		{
			string strObject = string.Empty;
			try
			{
				int index = dataView.Find(fieldId);
				if (index != -1) 
				{
					strObject = dataView[index][RESOURCE_TOOLTIP].ToString();
				}		
			}
			catch (Exception)
			{
				strObject = string.Empty;
			}
			return strObject;
		}

		#endregion IResource Members

		#region private types

		/// <summary>
		/// Allows only image list streams to be deserialized.
		/// </summary>
		private sealed class ImageListStreamerBinder : SerializationBinder
		{
			/// <summary>
			/// Called by BinaryFormatter for every type named in the stream, and it decides which
			/// type is created.
			/// </summary>
			public override Type BindToType(string assemblyName, string typeName)
			{
				// Only the full type name is compared; the assembly name is ignored. Any other
				// type throws, which stops Deserialize, and GetObject reports that failure with
				// 2626.
				if (typeName == typeof(ImageListStreamer).FullName)
				{
					return typeof(ImageListStreamer);
				}
				throw new SerializationException("Type not allowed: " + typeName);
			}
		}

		#endregion private types
	}
}
