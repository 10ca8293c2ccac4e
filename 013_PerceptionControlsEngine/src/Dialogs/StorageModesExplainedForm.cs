/*
 * Fixed dialog that shows only the storage-modes explanation picture. The client area is sized to
 * the bitmap, so the picture appears at full size.
 */
using System.Drawing;
using System.Windows.Forms;
using Perception.Controls.Engine.Properties;

namespace Perception.Controls.Engine.Dialogs
{
   /// <summary>
   /// Shows the picture that explains the storage modes (AcquisitionCockpitHelper.ShowRecordingModesExplained).
   /// </summary>
   public class StorageModesExplainedForm : Form
   {
      public StorageModesExplainedForm()
      {
         // Read once so the picture box and the client size both use the same bitmap.
         Bitmap picture = Resources.StorageModesExplained;
         Text = Resources.IDS_RECORDING_SELECT_CAPTION;
         FormBorderStyle = FormBorderStyle.FixedDialog;
         MaximizeBox = false;
         MinimizeBox = false;
         ShowIcon = false;
         ShowInTaskbar = false;
         StartPosition = FormStartPosition.CenterParent;
         Controls.Add(new PictureBox { Name = "pictureBox", Image = picture, Dock = DockStyle.Fill });
         ClientSize = picture.Size;
      }
   }
}
