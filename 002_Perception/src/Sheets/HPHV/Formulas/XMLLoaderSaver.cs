/*
 * Moves objects in and out of XML with the XmlFormatter serializer. LoadObjectFromFile asks the
 * program's workbench for a named data stream in a file, deserializes it through
 * LoadObjectFromStream and closes the stream. SaveToXMLStream serializes an object into a memory
 * stream rewound to its start, which SaveStreamToFile can copy to a file. Load and serialize
 * failures come back as null with a message in errorMsg instead of an exception.
 */
using System;
using System.Collections.Generic;
using Perception.Serialization;
using System.IO;
using Perception;
using System.Windows.Forms;

namespace Perception.Sheets.HPHV.Formulas
{
  public class XMLLoaderSaver
  {
    public static object LoadObjectFromFile(string FileName, string dataName, IProgram iProgram, out string errorMsg)
    {
      errorMsg = string.Empty;

      object oObject = null;
      Stream streamObject = null;

      try
      {
        // A null program or workbench leaves bLoaded null, which is reported as no data found.
        bool? bLoaded = iProgram?.Workbench?.LoadData(FileName, dataName, out streamObject);
        if (!bLoaded.HasValue || !bLoaded.Value)
        {
          errorMsg = "No data found in file";
          return null;
        }

        oObject = XMLLoaderSaver.LoadObjectFromStream(streamObject, out errorMsg);
        if (oObject == null)
        {
          return null;
        }
      }
      catch (Exception ex)
      {
        errorMsg = "Problem reading data: " + ex.Message;
        oObject = null;
      }
      finally
      {
        if (streamObject != null)
        {
          streamObject.Close();
        }
      }
      // On failure errorMsg holds the deserializer's message, and the finally block has already
      // closed the workbench stream.
      return oObject;
    }

    public static object LoadObjectFromStream(Stream stream, out string errorMsg)
    {
      errorMsg = string.Empty;
      object oObject = null;
      try
      {
        XmlFormatter serializer = new XmlFormatter();
        oObject = serializer.Deserialize(stream);
      }
      catch (Exception ex)
      {
        errorMsg = "Problem reading data: " + ex.Message;
        oObject = null;
      }

      return oObject;
    }

    /// <summary>
    /// Copies from the stream's current position into a new or truncated file. Exceptions propagate
    /// to the caller.
    /// </summary>
    public static void SaveStreamToFile(Stream stream, string filename)
    {
      using (FileStream fileStream = new FileStream(filename, FileMode.Create, System.IO.FileAccess.Write))
      {
        stream.CopyTo(fileStream);
      }
    }

    public static Stream SaveToXMLStream(object oSerializableObject, string elementName, string rootName, out string errorMsg)
    {
      errorMsg = string.Empty;

      try
      {
        XmlFormatter serializer = new XmlFormatter();
        serializer.DocumentElementName = elementName;
        serializer.ObjectRootName = rootName;
        // Stamps the running application's product version into the output.
        serializer.Version = Application.ProductVersion;

        
        MemoryStream stream = new MemoryStream(1024);
        serializer.Serialize(stream, oSerializableObject);
        // Rewound so that the caller, or SaveStreamToFile, reads from the start.
        stream.Seek(0, SeekOrigin.Begin);
        return stream;
      }
      catch (Exception ex)
      {
        errorMsg = ex.Message;
        return null;
      }
    }

	}
}
