/*
 * Reads binary entries from the HPHV resource table and builds resource names from a setup.
 * GetResourceAsBytes fetches an entry for the current resource culture; CreateFileFromResource
 * writes it to a file, and GetStreamFromResource wraps it in a memory stream. GetResourceName
 * picks a naming scheme by test type: OCO and NoLoad tests get names built from the switching
 * sequence, phase count and time control method, and every other type gets an empty string.
 */
using System;
using System.IO;
using Perception.Win32;
using Perception.Sheets.HPHV.Formulas.Properties;

namespace Perception.Sheets.HPHV.Formulas
{
  public static class ResourceHelper
  {

    #region Resources
    /// <summary>
    /// Returns null, after an assertion, when the entry is missing. An entry that is not a byte
    /// array makes the cast throw.
    /// </summary>
    public static byte[] GetResourceAsBytes(string strResourceName)
    {

      object obj = Perception.Sheets.HPHV.Formulas.Properties.Resources.ResourceManager.GetObject(strResourceName, Perception.Sheets.HPHV.Formulas.Properties.Resources.Culture);

      if (obj == null) // Not found.
      {
        percLib32.PERC_ASSERT_ERROR(false, "Resource: '" + strResourceName + "' is empty.");
        return null;
      }

      return (byte[])obj;
    }

    /// <summary>
    /// Returns false for an empty name, a missing resource or any exception while writing.
    /// File.Create overwrites an existing destination file.
    /// </summary>
    public static bool CreateFileFromResource(string strResource, string cDestionationFile)
    {
      if (string.IsNullOrEmpty(strResource)) // Empty resource name?
        return false;

      byte[] byte_array = GetResourceAsBytes(strResource);
      if (byte_array == null) // Bad resource or empty
      {
        return false;
      }

      BinaryReader binaryReader = null;
      BinaryWriter binaryWriter = null;

      Stream streamReader = null;
      Stream streamWriter = null;

      try
      {
        streamReader = new MemoryStream(byte_array);
        if (streamReader == null)
        {
          return false;
        }
        streamWriter = File.Create(cDestionationFile);
        if (streamWriter == null)
        {
          return false;
        }


        binaryReader = new BinaryReader(streamReader);
        binaryWriter = new BinaryWriter(streamWriter);

        // The whole resource is read and written in a single call.
        binaryWriter.Write(binaryReader.ReadBytes((int)streamReader.Length));


        binaryWriter.Flush();
        binaryWriter.Close();

        binaryReader.Close();
        binaryReader = null;
      }
      catch (Exception)
      {
        return false;
      }
      finally
      {
        // The finally block closes both streams on every path, including early returns and
        // exceptions.
        if (streamWriter != null)
        {
          streamWriter.Close();
          streamWriter = null;
        }

        if (streamReader != null)
        {
          streamReader.Close();
          streamReader = null;
        }
      }
      return true;
    }


    public static System.IO.Stream GetStreamFromResource(string strResource)
    {


      // For a missing resource this is null, the MemoryStream constructor throws, and the catch
      // returns null.
      byte[] byteArray = GetResourceAsBytes(strResource);

      System.IO.Stream streamReader = null;
      try
      {
        // Get a MemoryStream of the XMLResource


        streamReader = new MemoryStream(byteArray);
        streamReader.Seek(0, SeekOrigin.Begin);   // the MemoryStream was probably not read from the beginning of the stream
        if (streamReader == null)
        {
          return null;
        }
      }
      catch (Exception)
      {
        return null;
      }

      // The caller owns the returned stream and must close it.
      return streamReader;

    }

    #endregion

    #region Technique

    /// <summary>
    /// id defaults to 0. An id of 0 or 1 gives the base name, and higher values are appended as a
    /// suffix.
    /// </summary>
    internal static string GetResourceName(HPHVSetup hphvSetup, ResourceType resourceType, int id = 0)
    {
      if (hphvSetup == null) return string.Empty;

      switch (hphvSetup.CommonSetup.TestType)
      {
        case HPHV_MeasurementType.OCO:
          {
            return GetResourceNameOCO(hphvSetup, resourceType, id);
          }
        case HPHV_MeasurementType.NoLoad:
          {
            return GetResourceNameNoLoad(hphvSetup, resourceType, id);
          }
        case HPHV_MeasurementType.SymmetricalPowerFactor:
          return string.Empty;
        case HPHV_MeasurementType.AsymmetricalPowerFactor:
          return string.Empty;
        default:
          return string.Empty;
      }
    }

    /// <summary>
    /// Example: OCO sequence, three-phase, Travel method and UserTable with id 2 give
    /// "OCOThreePhaseTravel2"; the same setup with Userkeys gives "OCOThreePhaseOpenClose2".
    /// </summary>
    internal static string GetResourceNameOCO(HPHVSetup hphvSetup, ResourceType resourceType, int id)
    {
      string strResourceName = "";
      // Any sequence other than OC uses the "OCO" prefix.
      if (hphvSetup.HPHVSwitchGearOCO.SwitchingSequence == HPHV_SwitchingSequence.OC)
      {
        strResourceName = "OC";
      }
      else
      {
        strResourceName = "OCO";
      }

      if (hphvSetup.CommonSetup.SinglePhase)
      {
        strResourceName += "SinglePhase";
      }
      else
      {
        strResourceName += "ThreePhase";
      }

      if (hphvSetup.HPHVSwitchGearOCO.TimeControlMethod == HPHV_TimeControlMethod.Trigger)
      {
        strResourceName += "Trigger";
      }
      else if (hphvSetup.HPHVSwitchGearOCO.TimeControlMethod == HPHV_TimeControlMethod.Travel)
      {

        // With travel the user keys share the open/close template (there are no travel user keys),
        // while the user table uses the travel template.
        if (resourceType == ResourceType.Userkeys)
        {
          strResourceName += "OpenClose";
        }
        else // Travel
        {
          strResourceName += "Travel";
        }
      }
      else
      {
        // Any method other than Trigger or Travel uses the OpenClose template.
        strResourceName += "OpenClose";
      }

      if (id > 1) strResourceName += id.ToString();

      return strResourceName;
    }

    /// <summary>
    /// Example: Trigger, three-phase and UserTable with id 0 give "NoLoadTriggerThreePhase"; the
    /// same with Userkeys gives "NoLoadTrigger", since only the user table carries the phase
    /// suffix.
    /// </summary>
    internal static string GetResourceNameNoLoad(HPHVSetup hphvSetup, ResourceType resourceType, int id)
    {
      string strResourceName = "NoLoad";

      if (hphvSetup.HPHVSwitchGearNoLoad.TimeControlMethod == HPHV_TimeControlMethod.Trigger)
      {
        strResourceName += "Trigger";
      }
      else if (hphvSetup.HPHVSwitchGearNoLoad.TimeControlMethod == HPHV_TimeControlMethod.OpenCloseSignals)
      {
        strResourceName += "OpenClose";
      }
      else
      {
        // Any method other than Trigger or OpenCloseSignals gives Travel.
        strResourceName += "Travel";
      }

      if (resourceType == ResourceType.UserTable)
      {
        if (hphvSetup.CommonSetup.SinglePhase)
        {
          strResourceName += "SinglePhase";
        }
        else
        {
          strResourceName += "ThreePhase";
        }
      }


      if (id > 1) strResourceName += id.ToString();
      return strResourceName;
    }
    #endregion

  }

}
