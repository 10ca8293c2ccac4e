/*
 * Capture helpers that grab a display or the active sheet as a bitmap by screen-capturing its
 * control, plus a saver that writes a bitmap as PNG to a path built from a FileNameBuilder and the
 * active recording. Each method returns a success flag and an out error string taken from
 * resources, which is empty on success, so callers can capture first and then save.
 */
using Perception.Common;
using Perception.Common.Helpers;
using Perception.Components;
using Perception.Core.FileSystem;
using Perception.ManagedExport.ExportFramework;
using Perception.Properties;
using Perception.Sheets;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Perception
{
    public class BitmapCopyHelper
    {
        public static bool SaveImageToFile(Bitmap bitmap, FileNameBuilder builder, out string cError)
        {
            // The target path comes from the builder combined with information from the currently
            // active recording.
            string cFullPath = FileNameBuilder.Build(builder, new FileNameBuildInfoFromRecording(RecordingHelper.GetActiveRecording()));
            // An existing file is refused unless OverWriteFiles is set; otherwise it is deleted
            // first, and a failed delete is reported without attempting the save.
            if (File.Exists(cFullPath))
            {
                if (!builder.OverWriteFiles)
                {
                    cError = string.Format(Resources.IDS_ACTION_DISPLAYBITMAP_FILE_EXISTS_NO_OVERRIDE, cFullPath);
                    return false;
                }
                else
                {
                    try
                    {
                        File.Delete(cFullPath);
                    }
                    catch
                    {
                        cError = string.Format(Resources.IDS_ACTION_DISPLAYBITMAP_FILE_EXISTS_NO_OVERRIDE_USED, cFullPath, System.Environment.NewLine);
                        return false;
                    }

                }
            }

            try
            {
                // The image is always written as PNG whatever extension the path carries; any save
                // exception is reported with the rights message.
                bitmap.Save(cFullPath, ImageFormat.Png);
            }
            catch
            {
                cError = string.Format(Resources.IDS_ACTION_DISPLAYBITMAP_FILE_EXISTS_NO_OVERRIDE_NORIGHTS, cFullPath, System.Environment.NewLine);
                return false;
            }

            cError = "";
            return true;
        }

        public static bool GetDisplayBitmap(Display display, out Bitmap bitmap, out string cError)
        {
            bitmap = null;

            if (display == null)
            {
                // Format with no arguments simply returns the resource text.
                cError = string.Format(Resources.IDS_ACTION_DISPLAYBITMAP_NO_DISPLAY);
                return false;
            }

            bitmap = ScreenCaptureHelper.CaptureControl(display);

            if (bitmap == null)
            {
                cError = string.Format(Resources.IDS_ACTION_DISPLAYBITMAP_BITMAP_FAILED, display.UserName);
                return false;
            }

            cError = "";
            return true;
        }

        public static bool GetSheetBitmap(out Bitmap bitmap, out string cError)
        {
            bitmap = null;

            ISheet sheet = ProgramProvider.Program.SheetManager.GetActiveSheet();

            // A null sheet and a sheet that is not a Control both end here, since the as-cast
            // yields null in either case.
            if (sheet as System.Windows.Forms.Control == null)
            {
                cError = Resources.IDS_ACTION_SHEETBITMAP_NO_SHEET;
                return false;
            }

            bitmap = ScreenCaptureHelper.CaptureControl(sheet as System.Windows.Forms.Control);

            if (bitmap == null)
            {
                cError = string.Format(Resources.IDS_ACTION_SHEETBITMAP_BITMAP_FAILED, sheet.UserName);
                return false;
            }

            cError = "";
            return true;

        }
    }
}
