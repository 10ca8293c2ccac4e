/*
 * Builds a recording from a UFF58 file, with one group holding one recorder. A missing file leaves
 * the recording without groups.
 */
namespace Perception.Recording.Loader.UFF58
{
   [System.Runtime.InteropServices.ComVisible(true)]
   [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
   public class UFF58Recording : Perception.Recording.Loader.Base.DataRecording
   {
      #region Private members
      private Perception.Recording.Loader.Base.DataGroup m_Group;
      #endregion
      #region Public members
      public UFF58Recording(string strFile) : base(strFile)
      {
         if (!System.IO.File.Exists(Filename))
         {          
            return;
         }
         m_Group = AddGroup("Group1");
         LoadUFF58Data(strFile);
      }

      private void LoadUFF58Data(string strFullFilename)
      {
         UFF58Recorder recorder = new UFF58Recorder("Recorder1", strFullFilename, m_Group);
         // On success, the recorder's comment, taken from the dataset titles, becomes the
         // recording comment.
         if (recorder.Valid)
         {
            Comment = recorder.Comment;
            m_Group.AddRecorder(recorder);
         }
         else
         {
            recorder.Dispose();
         }
      }
      public override string Title
      {
         get
         {
            // The title is the file name without its extension.
            return System.IO.Path.GetFileNameWithoutExtension(Filename);
         }
      }

      #endregion
   }
}
