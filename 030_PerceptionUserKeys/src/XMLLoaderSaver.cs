using System;
using System.Windows.Forms;
using Perception.Serialization;
using System.IO;

namespace Perception.UserKeys
{
    /// <summary>
    /// Helper class for loading and saving xml.
    /// </summary>
    public class XMLLoaderSaver
    {

        /// <summary>
        /// Loads an object from the data stored in a file.
        /// </summary>
        /// <param name="FileName">Name of the file to read from.</param>
        /// <param name="dataName">Name of the data inside the file.</param>
        /// <param name="iProgram">The program whose workbench loads the data.</param>
        /// <param name="errorMsg">Empty string for success, error message on fail.</param>
        /// <returns>The loaded object, or null on fail.</returns>
        public static object LoadObjectFromFile(string FileName, string dataName, IProgram iProgram, out string errorMsg)
        {
            errorMsg = string.Empty;

            object obj = null;
            Stream stream = null;
            try
            {
                // The null-conditional chain gives null when there is no program or workbench, and
                // that is reported the same way as missing data.
                bool? rc = iProgram?.Workbench?.LoadData(FileName, dataName, out stream);
                if (rc == null || !rc.Value)
                {
                    errorMsg = "No data found in file";
                    return null;
                }

                // On failure errorMsg is already set by LoadObjectFromStream, so it is not
                // overwritten here.
                obj = LoadObjectFromStream(stream, out errorMsg);
                if (obj == null)
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                errorMsg = "Problem reading data: " + ex.Message;
                obj = null; //discard any partial contents
            }
            finally
            {
                // The stream comes from LoadData, and this method closes it on every path,
                // including after a failure.
                if (stream != null)
                    stream.Close();
            }
            return obj;
        }

        /// <summary>
        /// Never throws: deserialization errors come back as null with a message in errorMsg.
        /// </summary>
        public static object LoadObjectFromStream(Stream stream, out string errorMsg)
        {

            errorMsg = string.Empty;

            object obj = null;
            try
            {
                XmlFormatter formatter = new XmlFormatter();
                obj = formatter.Deserialize(stream);
            }
            catch (Exception ex)
            {
                errorMsg = "Problem reading data: " + ex.Message;
                obj = null; //discard any partial contents
            }

            return obj;
        }


        public static void SaveStreamToFile(Stream stream, string filename)
        {

            // FileMode.Create overwrites an existing file; copying starts at the stream's current
            // position.
            using (FileStream fileOutputStream = new FileStream(filename, FileMode.Create, FileAccess.Write))
            {
                stream.CopyTo(fileOutputStream);
            }
        }

        /// <summary>
        /// Saves the object to a stream
        /// </summary>
        public static Stream SaveToXMLStream(object oSerializableObject, string elementName, string rootName, out string errorMsg)
        {
            errorMsg = string.Empty;

            try
            {
                //Serialize the object and convert the data to a new stream
                XmlFormatter XF = new XmlFormatter();
                XF.DocumentElementName = elementName;
                XF.ObjectRootName = rootName;
                // Writes the running application's product version into the serialized document.
                XF.Version = Application.ProductVersion;

                MemoryStream ConfigData = new MemoryStream(1024);
                XF.Serialize(ConfigData, oSerializableObject);
                // Rewinds so callers, such as SaveStreamToFile, read from the start; the caller
                // owns and must close the stream.
                ConfigData.Seek(0, SeekOrigin.Begin);
                return ConfigData;
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                return null;
            }
        }
    }
}
