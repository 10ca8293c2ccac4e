/*
 * Lets the loader framework pick and open UFF58 files. CanLoadRecording checks the extension and
 * the first two lines, and LoadRecording builds the recording.
 */
namespace Perception.Recording.Loader.UFF58
{
   [System.Runtime.InteropServices.ComVisible(true)]
   [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
   public class UFF58RecordingLoader : Perception.Recording.Loader.Base.DataRecordingLoader, RecordingInterface.IRecordingLoader
   {
      #region Public members
      /// <summary>
      /// Returns 50 for a .uff or .unv file, in any letter case, whose first lines are "-1" and a
      /// "58" record. It returns 0 otherwise, including for names without an extension. The file is
      /// opened only after the extension matches.
      /// </summary>
      public override int CanLoadRecording(string Name)
      {
         int CanLoad = 0;  
         
         string extension = System.IO.Path.GetExtension(Name);
         if (string.IsNullOrEmpty(extension))
         {
            return CanLoad;
         }
         if (string.Equals(extension, ".uff", System.StringComparison.CurrentCultureIgnoreCase) && IsUFF58File(Name))
         {
            return 50;
         }
         if ( string.Equals(extension, ".unv", System.StringComparison.CurrentCultureIgnoreCase) && IsUFF58File(Name))
         {
            return 50;
         }
         return CanLoad;
      }
      /// <summary>
      /// Checks only the first two lines: "-1" then a record starting with "58". An empty or
      /// one-line file is not one.
      /// </summary>
      private bool IsUFF58File(string Name)
      {
         // The reader is closed before the checks, so the file is not held open.
         System.IO.StreamReader sr = new System.IO.StreamReader(Name);
         string cLine = sr.ReadLine();
         string cRecord2 = sr.ReadLine();
         sr.Close();
         sr.Dispose();
         if (cLine == null || cRecord2 == null)
         {
            return false;
         }
         cLine = cLine.Trim();
         if (cLine == "-1")
         {
            cRecord2 = cRecord2.Trim();
            if (cRecord2.StartsWith("58", System.StringComparison.CurrentCultureIgnoreCase))
            {
               return true;
            }
         }
         return false;
      }
      public override string Description
      {
         get { return "UFF58 Recording files"; }
      }
      public override string Extension
      {
         // Lists both extensions, separated by '|'.
         get { return "uff|unv"; }
      }
      public override RecordingInterface.IRecording LoadRecording(string Name)
      {
         // Does not check the file again; a missing file gives a recording without groups.
         return new UFF58Recording(Name);
      }

      #endregion
   }
}
