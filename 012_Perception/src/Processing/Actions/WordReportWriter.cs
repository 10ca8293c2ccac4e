/*
 * Builds a Word document in memory with NPOI, one paragraph per line of text plus an optional
 * picture paragraph, then writes it to the given path. FileMode.Create replaces any existing file.
 * The sheet list comes from SheetManager and the picture from BitmapCopyHelper, embedded as PNG.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using NPOI.XWPF.UserModel;
using Perception.Common;
using Perception.Sheets;

namespace Perception.Processing.Actions
{
    /// <summary>
    /// Writes the Word (.docx) report through NPOI: a title, the date, the workbench, the sheets
    /// with the active one marked, and a picture of the active sheet when one can be taken.
    /// </summary>
    internal static class WordReportWriter
    {
        public static void Write(string path, string title)
        {
            XWPFDocument document = new XWPFDocument();
            AddLine(document, title, true, 16);
            // Full date and time pattern in the current culture.
            AddLine(document, DateTime.Now.ToString("F"), false, 10);
            IProgram program = ProgramProvider.Program;
            // A missing program, workbench or name prints as "-".
            string workbench = program?.Workbench?.CurrentVwb;
            AddLine(document, "Workbench: " + (string.IsNullOrEmpty(workbench) ? "-" : workbench), false, 11);
            ISheet active = SheetManager.Instance.GetActiveSheet();
            for (int i = 0; i < SheetManager.Instance.Count; i++)
            {
                ISheet sheet = SheetManager.Instance[i];
                // The active sheet is recognized by reference equality with GetActiveSheet's
                // result.
                AddLine(document, "Sheet: " + sheet.UserName + (sheet == active ? " (active)" : string.Empty), false, 11);
            }
            Bitmap bitmap;
            string error;
            if (active != null && BitmapCopyHelper.GetSheetBitmap(out bitmap, out error))
            {
                using (bitmap)
                using (MemoryStream png = new MemoryStream())
                {
                    bitmap.Save(png, ImageFormat.Png);
                    // Rewinds the stream so AddPicture reads the PNG from its start.
                    png.Position = 0;
                    XWPFRun run = document.CreateParagraph().CreateRun();
                    // Word sizes pictures in EMUs, 914400 per inch, so 9525 per pixel means 96
                    // pixels per inch: an 800 × 600 bitmap becomes 7,620,000 × 5,715,000 EMUs.
                    const int emuPerPixel = 9525;
                    run.AddPicture(png, (int)PictureType.PNG, "sheet.png", bitmap.Width * emuPerPixel, bitmap.Height * emuPerPixel);
                }
            }
            using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write))
                document.Write(stream);
        }

        private static void AddLine(XWPFDocument document, string text, bool bold, int size)
        {
            XWPFRun run = document.CreateParagraph().CreateRun();
            run.SetText(text);
            run.IsBold = bold;
            run.FontSize = size;
        }
    }
}
