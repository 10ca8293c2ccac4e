/*
 * Turns a harmonic analysis display model into semicolon-separated text lines and writes them to a
 * file. Export first settles an existing target file, then asks GetExportAsSting for the lines,
 * then hands them to WriteExportDataToFile. Each step reports failure through errorMsg and a false
 * or null result. The text holds a block of setup settings, a block of per-trace summary rows, and
 * a table of order values in which each trace adds one column to every row.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Text;
using Perception.Core.Diagnostics;
using Perception.HarmonicAnalysis.Data.Interfaces;
using Perception.HarmonicAnalysis.Data.ViewModel.Data;

namespace Perception.HarmonicAnalysis.Data
{
    public class HarmonicExporter
    {
        /// <summary>
        /// Field separator for every line; the per-trace numbers use the invariant culture, so
        /// their decimal point is '.' and never clashes with it.
        /// </summary>
        private const char SEP = ';';

        /// <summary>
        /// Export data from display model to CSV file. 
        /// </summary>
        /// <param name="haDisplayModel">Harmonic display model.</param>
        /// <param name="fileName">File-name to write to. </param>
        /// <param name="errorMsg">Returned string in error. </param>
        /// <param name="AutoOverride">whether override existent file automatically. </param>
        public static bool Export(IHADisplayModel haDisplayModel, string fileName, out string errorMsg, bool AutoOverride = true)
        {
            errorMsg = string.Empty;
            //if the file exists delete it.
            if (File.Exists(fileName))
            {
                // With AutoOverride an existing file is deleted up front, and any exception from
                // the delete becomes a localized message and a false result.
                if (AutoOverride)
                {
                    try
                    {
                        File.Delete(fileName);
                    }
                    catch
                    {
                        errorMsg = string.Format(Perception.HarmonicAnalysis.Data.Properties.Resources.IDS_EXPORT_CAN_NOT_DELETE_FILE, fileName);
                        return false;
                    }
                }
                else
                {
                    // Without AutoOverride an existing file stops the export and nothing is
                    // written.
                    errorMsg = string.Format(Perception.HarmonicAnalysis.Data.Properties.Resources.IDS_EXPORT_FILE_EXITS, fileName);
                    return false;
                }
            }


            // A null result means the model was missing, and errorMsg already holds the reason.
            string[] exportLines = GetExportAsSting(haDisplayModel, out errorMsg);
            if (exportLines == null)
            {
                return false;
            }

            /*** Write Data to csv File ***/
            return WriteExportDataToFile(fileName, exportLines, ref errorMsg);
        }

        /// <summary>
        /// Builds the whole export as an array of lines without touching the disk, or returns null
        /// with a message when the model is null. Nine setup lines come first, then a blank line,
        /// eight summary rows (trace name, fundamental frequency, THD, PWHD, EDC, DC, start and end
        /// time), a blank line, an order header row and one row per displayed order. Each row's
        /// label is its first field, and each trace appends one ';'-prefixed field to every row.
        /// </summary>
        public static string[] GetExportAsSting(IHADisplayModel haDisplayModel, out string errorMsg)
        {
            errorMsg = string.Empty;

            //Check we're able to export
            if (haDisplayModel == null)
            {
                errorMsg = Perception.HarmonicAnalysis.Data.Properties.Resources.IDS_EXPORT_NO_DISPLAY;
                return null;
            }

            var spctSetup = haDisplayModel.SpectralSetup;
            var dispSetup = haDisplayModel.DisplaySetup;
            // Each setup line is 'label;value', and string.Format formats these values with the
            // current culture, unlike the per-trace numbers below.
            var exportLines = new List<string>();

            //Add the export header
            exportLines.Add(string.Format("Harmonic representation{0}{1}", SEP, spctSetup.HarmonicsSpectrumGrouping));
            exportLines.Add(string.Format("THD grouping{0}{1}", SEP, spctSetup.THDGrouping));
            exportLines.Add(string.Format("Number of harmonics{0}{1}", SEP, spctSetup.NumberOfTHDHarmonics));
            exportLines.Add(string.Format("Spectral value{0}{1}", SEP, spctSetup.SpectralValue));
            exportLines.Add(string.Format("PWHD grouping{0}{1}", SEP, spctSetup.PWHDGrouping));
            exportLines.Add(string.Format("Lowest harmonic{0}{1}", SEP, spctSetup.PWHDLowestHarmonic));
            exportLines.Add(string.Format("Highest harmonic{0}{1}", SEP, spctSetup.PWHDHighestHarmonic));
            exportLines.Add(string.Format("EDC grouping{0}{1}", SEP, spctSetup.EDCGrouping));
            exportLines.Add(string.Format("Number of harmonics{0}{1}", SEP, spctSetup.NumberOfEDCHarmonics));

            StringBuilder strTraceInformation = new StringBuilder("Trace");
            StringBuilder strFundamentalFrequency = new StringBuilder("F");
            StringBuilder strTHD = new StringBuilder("THD");
            StringBuilder strPWHD = new StringBuilder("PWHD");
            StringBuilder strEDC = new StringBuilder("EDC");
            StringBuilder strDC = new StringBuilder("DC");
            StringBuilder strStartTime = new StringBuilder("t1");
            StringBuilder strEndTime = new StringBuilder("t2");
            StringBuilder strOrders = new StringBuilder("Order");
            string OrderUnits = "Amplitude";
            // The order column header says 'Amplitude' only for the Amplitude spectral value; any
            // other setting is labelled 'RMS value'.
            if (spctSetup.SpectralValue != HASpectralValue.Amplitude)
            {
                OrderUnits = "RMS value";
            }
            //The orders we need to plot
            var startOrd = dispSetup.StartOrder;
            var nOrds = dispSetup.NumberOfOrdersToDisplay;
            // One row builder per displayed order, labelled with its order number: StartOrder 2
            // with 4 orders gives rows 2, 3, 4 and 5.
            StringBuilder[] orderEntries = new StringBuilder[nOrds];
            var n = 0;
            for (int i = startOrd; i < nOrds + startOrd; i++)
            {
                orderEntries[n++] = new StringBuilder(i.ToString());
            }

            foreach (var trace in haDisplayModel.DisplayLayout.Channels)
            {
                var haData = trace.Data;

                // The view model computes the trace's harmonic values from the current setups and
                // is disposed once its column has been appended.
                using (var harmonicsViewModel = new HarmonicsDataViewModel(dispSetup, spctSetup, trace))
                {
                    var data = harmonicsViewModel as IHarmonicsTraceDataViewModel;

                    //Writing trace information. 
                    strTraceInformation.Append(SEP + trace.Name);
                    strFundamentalFrequency.Append(SEP + data.FundamentalFrequency.ToString(CultureInfo.InvariantCulture));
                    strTHD.Append(SEP + data.THD.ToString(CultureInfo.InvariantCulture));
                    strPWHD.Append(SEP + data.PWHD.ToString(CultureInfo.InvariantCulture));
                    strEDC.Append(SEP + data.EDC.ToString(CultureInfo.InvariantCulture));
                    strDC.Append(SEP + data.DC.ToString(CultureInfo.InvariantCulture));
                    strStartTime.Append(SEP + haData.Time.ToString(CultureInfo.InvariantCulture));
                    strEndTime.Append(SEP + haData.EndTime.ToString(CultureInfo.InvariantCulture));
                    strOrders.Append(SEP + OrderUnits + " (" + data.Units + ")");

                    //Write all the orders
                    var nEntries = Math.Max(0, Math.Min(data.Orders.Count - startOrd, nOrds));
                    // nEntries above clamps the available orders to the range 0 to nOrds. With
                    // StartOrder 1, 5 orders shown and an Orders list of 4 items, nEntries is 3,
                    // so orders 1 to 3 get values and the last two rows get NaN. n restarts at the
                    // first row.
                    n = 0;
                    for (int i = startOrd; i < nEntries + startOrd; i++)
                    {
                        // The orders list is indexed by order number, from the start order on.
                        var ord = data.Orders[i];
                        orderEntries[n++].Append(SEP + ord.Amplitude.ToString(CultureInfo.InvariantCulture));
                    }
                    //Write the empty fields
                    for (int i = nEntries; i < nOrds; i++)
                    {
                        // Padding gives every trace exactly nOrds order fields, so the columns
                        // stay aligned when a trace has fewer orders.
                        orderEntries[n++].Append(SEP + "NaN");
                    }
                }
            }
            //Add the tracd headers
            exportLines.Add("");
            exportLines.Add(strTraceInformation.ToString());
            exportLines.Add(strFundamentalFrequency.ToString());
            exportLines.Add(strTHD.ToString());
            exportLines.Add(strPWHD.ToString());
            exportLines.Add(strEDC.ToString());
            exportLines.Add(strDC.ToString());
            exportLines.Add(strStartTime.ToString());
            exportLines.Add(strEndTime.ToString());
            exportLines.Add("");
            exportLines.Add(strOrders.ToString());

            //Add all the fields from the entries
            for (int i = 0; i < orderEntries.Length; i++)
            {
                exportLines.Add(orderEntries[i].ToString());
            }
            return exportLines.ToArray();
        }

        /// <summary>
        /// Suppresses the catch-all warning for the handler below, which logs any exception and
        /// returns false with a localized message naming the file and the exception text.
        /// </summary>
        [SuppressMessage("ReSharper", "CatchAllClause")]
        private static bool WriteExportDataToFile(string fileName, string[] exportLines, ref string errorMsg)
        {
            try
            {
                string directoryPath = Path.GetDirectoryName(fileName);
                if (!Directory.Exists(directoryPath))
                {
                    Directory.CreateDirectory(directoryPath);
                }
                // StreamWriter creates or truncates the file, and the using block closes it even
                // when a write throws.
                using (var sw = new StreamWriter(fileName))
                {
                    for (int i = 0; i < exportLines.Length; i++)
                    {
                        sw.WriteLine(exportLines[i]);
                    }
                }
            }
            catch (Exception ex)
            {
                DiagnosticsLogger.ReportException(ex);
                errorMsg = string.Format(Perception.HarmonicAnalysis.Data.Properties.Resources.IDS_EXPORT_FAILURE_EXPORTING, fileName, ex.Message);
                return false;
            }
            return true;
        }
    }
}
