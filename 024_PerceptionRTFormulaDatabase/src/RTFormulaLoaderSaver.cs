/*
 * Loads real-time formulas from tab-separated text (a file, a stream or the text ExcelHelper reads
 * from a workbook) into the formula collections held by RTFormulasManager.Instance, and writes
 * those collections back out in the same layout. Loading parses the text into RTFormulasSet
 * groups, one per "Mainframe ID:" line, and links each group's ID to an existing collection
 * through RTFLinker. It then replaces that collection's formulas line by line, keeping the
 * existing formulas up to the last one IsFormulaLocked accepts. Saving writes one header line,
 * then, for each non-empty collection, a "Mainframe ID:" line and one line per formula. Static
 * fields carry state between steps: the column map built from the header while parsing is read
 * later when each line is applied, and the locked bounds found while trimming a collection are
 * read when filtering its incoming lines, so parsing must come before applying, and
 * RemoveExistingFormulas must run before RemoveLockedFormulas.
 */
using Perception.DataSrc.Core;
using Perception.ILO.Engine;
using Perception.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Xml;

namespace Perception.RTFormulaDatabase
{
    public class RTFormulaLoaderSaver
    {
        /// <summary>
        /// Prefix of a line that starts a new group of formulas. The rest of the line, taken
        /// verbatim without trimming, is the group's mainframe name, and saving writes the parent's
        /// name right after the colon with no space.
        /// </summary>
        internal const string MAINFRAME_ID = "Mainframe ID:";
        /// <summary>
        /// Group name used when a "Mainframe ID:" line has nothing after the prefix, and for
        /// formula lines that appear before any such line.
        /// </summary>
        internal const string MAINFRAME_ID_UNKNOWN = "UNKNOWN";
        /// <summary>
        /// Written after every line on save. On load the text is split on each of its two
        /// characters separately, so a lone "\n" or "\r" also ends a line, and the empty pieces
        /// between "\r" and "\n" are skipped as blank lines.
        /// </summary>
        internal const string MAINFRAME_LINE_SEPARATOR = "\r\n";
        /// <summary>
        /// Column separator for both the header line and each formula line.
        /// </summary>
        internal const char SEPARATOR = '\t';
        
        /// <summary>
        /// Column positions of each field in a saved line, and also the slots of _IndexArray.
        /// Positions 0 to 8 hold the plain formula fields.
        /// </summary>
        private const int IDX_LINENR = 0;
        private const int IDX_NAME = 1;
        private const int IDX_FORMULA = 2;
        private const int IDX_UNITS = 3;
        private const int IDX_STORAGE_ENABLED = 4;
        private const int IDX_PRIMARYCOLOR = 5;
        private const int IDX_RANGE_MULTIPLIER = 6;
        private const int IDX_RANGE_OFFSET = 7;
        private const int IDX_NUMBER_FORMATTING = 8;
        /// <summary>
        /// Count of the plain formula fields (9), which is all that OnlyFormulas writes. It doubles
        /// as the position of the first publishing field.
        /// </summary>
        private const int IDX_TOTAL_NUMBER_OF_FORMULA_FIELDS = 9;
        private const int IDX_PUBLISH_TO_ETHERCAT = IDX_TOTAL_NUMBER_OF_FORMULA_FIELDS;
        private const int IDX_ETHERCAT_OBJECTID = IDX_PUBLISH_TO_ETHERCAT + 1;
        private const int IDX_PUBLISH_TO_CAN = IDX_ETHERCAT_OBJECTID + 1;
        private const int IDX_CAN_MESSAGE_ID = IDX_PUBLISH_TO_CAN + 1;
        private const int IDX_CAN_MESSAGE_START_BIT = IDX_CAN_MESSAGE_ID + 1;
        private const int IDX_PUBLISH_TO_GENDAQAPI = IDX_CAN_MESSAGE_START_BIT + 1;
        private const int IDX_FIELDBUSNAME = IDX_PUBLISH_TO_GENDAQAPI + 1;
        private const int IDX_PUBLISH_TO_XCP_ON_ETH = IDX_FIELDBUSNAME + 1;
        /// <summary>
        /// The publishing fields take positions 9 to 16, so a full line has 17 columns. This total
        /// sizes _IndexArray and the serialisation arrays.
        /// </summary>
        private const int	IDX_TOTAL_NUMBER_OF_ALL_FIELDS = IDX_PUBLISH_TO_XCP_ON_ETH + 1;

        /// <summary>
        /// Header texts written on save. On load, each is matched case-insensitively against the
        /// header columns to find where its field sits, and InitFieldsArray must list them in IDX_
        /// order.
        /// </summary>
        internal const string TAG_LINE_NUMBER = "Line#";
        internal const string TAG_NAME = "Name";
        internal const string TAG_FORMULA = "Expression";
        internal const string TAG_UNITS = "Unit";
        internal const string TAG_STORAGE_ENABLED = "Storage";
        internal const string TAG_PRIMARYCOLOR = "Color";
        internal const string TAG_RANGEMULTIPLIER = "Display range scaling factor";
        internal const string TAG_RANGEOFFSET = "Display range offset";
        internal const string TAG_NUMBER_FORMATTING = "Number formatting";
        internal const string TAG_PUBLISH_ETHERCAT = "Publish to EtherCAT";
        internal const string TAG_ETHERCAT_OBJECTID = "EtherCAT Publish Index";
        internal const string TAG_PUBLISH_TO_CAN = "Publish to CAN";
        internal const string TAG_CAN_MESSAGE_ID = "CAN Message ID";
        internal const string TAG_CAN_MESSAGE_STARTBIT = "CAN Message Byte Range";
        internal const string TAG_PUBLISH_TO_GENDAQAPI = "Publish to GENDAQAPI";
        internal const string TAG_FIELDBUSNAME = "Fieldbus Name";
        internal const string TAG_PUBLISH_TO_XCP_ON_ETH = "Publish to XCP on Ethernet";

        internal const string XPATH_PREFIX = "//";

        /// <summary>
        /// Maps each field position (an IDX_ constant) to the column that holds it in the lines
        /// being loaded, or to -1 when the header has no such column. ReadFormulasFromString resets
        /// it to identity and then rebuilds it from the header, and DeserializeString2Formula reads
        /// it for every line, so it always reflects the most recent parse.
        /// </summary>
        static int[]	_IndexArray = new int[IDX_TOTAL_NUMBER_OF_ALL_FIELDS];
        /// <summary>
        /// Expressions of the first and last formulas that IsFormulaLocked accepts in the
        /// collection being loaded. RemoveExistingFormulas sets them and RemoveLockedFormulas reads
        /// them; either one empty means filtering is skipped.
        /// </summary>
        static string	_firstLockedExpression = "";
        static string	_lastLockedExpression = "";

        /// <summary>
        /// Returns false with a message when the file is missing, or when parsing or applying
        /// fails.
        /// </summary>
        public static bool LoadRTFormulasFromFile(string rtfFileName, out string errorMsg)
        {
            errorMsg = string.Empty;
            if (!File.Exists(rtfFileName))
            {
                errorMsg = "Can not find the file: " + rtfFileName;
                return false;
            }

            // Reading all bytes first closes the file before parsing starts, and the MemoryStream
            // lets the stream-based loader be reused.
            byte[] streamReceivedFormula = File.ReadAllBytes(rtfFileName);

            RTFormulasManager manager = RTFormulasManager.Instance;
            using (MemoryStream rtfObj = new MemoryStream(streamReceivedFormula))
            {
                return LoadRTFormulasFromStream(manager, rtfObj, out errorMsg);
            }
        }

        /// <summary>
        /// Like LoadRTFormulasFromFile, but the text comes from an Excel workbook through
        /// ExcelHelper. That text goes through the same parser, so header and "Mainframe ID:" lines
        /// are handled the same way.
        /// </summary>
        public static bool LoadRTFormulasFromExcelFile(string rtfFileName, out string errorMsg)
        {
            errorMsg = string.Empty;
            if (!File.Exists(rtfFileName))
            {
                errorMsg = "Can not find the file: " + rtfFileName;
                return false;
            }

            string content;
            if (!ExcelHelper.ReadFormulasFromExcel(rtfFileName, out content, out errorMsg))
                return false;

            List<RTFormulasSet> rtFormulasSets = ReadFormulasFromString(content, out errorMsg);
            if (rtFormulasSets == null)
                return false;

            return LoadRTFormulasFromFormulaSet(RTFormulasManager.Instance, rtFormulasSets, out errorMsg);
        }

        /// <summary>
        /// A null result from parsing means the text was empty; the message is already set by the
        /// parser.
        /// </summary>
        public static bool LoadRTFormulasFromStream(RTFormulasManager manager, Stream formulaStream, out string errorMsg)
        {
            List<RTFormulasSet> rtFormulasSets = ReadFormulasFromStream(formulaStream, out errorMsg);
            if (rtFormulasSets == null)
                return false;

            return LoadRTFormulasFromFormulaSet(manager, rtFormulasSets, out errorMsg);
        }

        /// <summary>
        /// Applies parsed groups to the manager's collections. It returns false with an empty
        /// message when there are no groups, and with "No formulas found" when the manager has no
        /// collections. Otherwise it returns true once every group has been tried, whether or not
        /// any group was matched or written.
        /// </summary>
        internal static bool LoadRTFormulasFromFormulaSet(RTFormulasManager manager, List<RTFormulasSet> rtFormulasSets, out string errorMsg)
        {
            errorMsg = string.Empty;
            if (rtFormulasSets == null || (rtFormulasSets.Count < 1))
                return false;

            ReadOnlyCollection<RTFormulas> rtFormulasCollection = manager.GetFormulas();
            if (rtFormulasCollection == null)
            {
                errorMsg = "No formulas found";
                return false;
            }
            if (rtFormulasCollection.Count < 1)
            {
                errorMsg = "No formulas found";
                return false;
            }

            // Put all mainframenames and the RTFormulaSets found in an array
            List<RTFormulasInfo> mainframes = new List<RTFormulasInfo>();

            // Wrap each existing collection so the linker can see its parent's name.
            foreach (RTFormulas rtFormulas in rtFormulasCollection)
            {
                RTFormulasInfo temp = new RTFormulasInfo(rtFormulas);
                mainframes.Add(temp);
            }

            // Other list with all formulasetnames
            List<string> listOfFormulasets = new List<string>();

            // One entry per group, in file order. Duplicates are kept, so two groups with the same
            // ID both reach the loop below.
            for (int i = 0; i < rtFormulasSets.Count; i++)
            {
                listOfFormulasets.Add(rtFormulasSets[i].MainframeID);
            }

            // Calculate the linkresult
            List<RTFLinkInfo> linkResults = new List<RTFLinkInfo>();
            // Fills linkResults with pairs of file IDs (Original) and existing collections
            // (Destination, DestinationRtFormulas).
            RTFLinker.CreateResultList(listOfFormulasets, mainframes, linkResults);

            // Remove all existing formulas of a mainframe, then fill them with the new formulas
            for (int i = 0; i < rtFormulasSets.Count; i++)
            {
                string mainframeID = string.Empty;
                string original = rtFormulasSets[i].MainframeID;
                // Take the Destination of the first link whose Original equals this group's ID. If
                // none matches, mainframeID stays empty, and GetRTFormulas finds a collection only
                // if some link has an empty Destination; otherwise the group is skipped.
                for (int j = 0; j < linkResults.Count; j++)
                {
                    if (linkResults[j].Original == original)
                    {
                        mainframeID = linkResults[j].Destination;
                        break;
                    }
                }

                // Each group wipes and refills its target, so when two groups map to the same
                // collection, the later group's lines are what remain.
                RTFormulas rtFormulasTemp = GetRTFormulas(linkResults, mainframeID);
                if (rtFormulasTemp != null)
                {
                    LoadFromFormulasFromList(rtFormulasTemp, rtFormulasSets[i].FormulaLines);
                }              
            }

            return true;
        }
        
      
        /// <summary>
        /// Loads the lines into the first collection the manager returns, using the column map left
        /// by the last parse.
        /// </summary>
        internal static bool LoadFromFormulasFromList(List<string> formulaLines)
        {
            return LoadFromFormulasFromList(RTFormulasManager.Instance.GetFormulas()[0], formulaLines);
        }

        /// <summary>
        /// Replaces the formulas of one collection with the given lines, keeping the existing
        /// formulas up to the last one IsFormulaLocked accepts. Formula positions are 1-based. It
        /// returns false if any step throws, and formulas changed before the exception stay
        /// changed.
        /// </summary>
        internal static bool LoadFromFormulasFromList(RTFormulas rtFormulas, List<string> formulaLines)
        {      
            try
            {
                // The update bracket and event suppression are undone in finally, so they are
                // released on both success and failure.
                rtFormulas.StartFormulaUpdate();
                rtFormulas.SupressEvents(true);

                // Must run before RemoveLockedFormulas, which reads the bounds this call records.
                // startIdx is the number of kept formulas at the front, for example 5 when
                // formulas 1 to 5 are kept.
                int startIdx = RemoveExistingFormulas(rtFormulas);
                formulaLines = RemoveLockedFormulas(formulaLines);
                // Formulas present beyond the kept block. This method only adds rows and never
                // removes them.
                int number = rtFormulas.Count - startIdx;

                if (number < formulaLines.Count)
                    rtFormulas.Insert(rtFormulas.Count + 1, formulaLines.Count - number);

                for (int i = 0; i < formulaLines.Count; i++)
                {
                    // startIdx + i + 1 turns the 0-based line index into the 1-based formula index
                    // just after the kept block.
                    SetFormulaByString(rtFormulas[startIdx + i + 1], formulaLines[i]);
                }
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                rtFormulas.SupressEvents(false);
                rtFormulas.EndFormulaUpdate(false);
            }

            return true;
        }

        /// <summary>
        /// Drops the incoming lines that correspond to the kept block. It copies lines until one
        /// contains the first locked expression, skips through the line containing the last one,
        /// then copies the rest. For example, lines A, B, L3, X, L5, C, where L3 holds the first
        /// expression and L5 the last, give A, B, C. Matching is a substring test on the whole
        /// tab-separated line, so any column can match.
        /// </summary>
        private static List<string> RemoveLockedFormulas(List<string> formulaLines)
        {
            if (string.IsNullOrEmpty(_firstLockedExpression) || string.IsNullOrEmpty(_lastLockedExpression))
                return formulaLines;       // No locked formulas

            List<string> newFormulaLines = new List<string>();
            enumCopyState copyState = enumCopyState.BeforeFirstLockedFound;

            for (int i = 0; i < formulaLines.Count; i++)
            {
                switch (copyState)
                {
                    case enumCopyState.BeforeFirstLockedFound:
                        // The matching line itself is dropped and is not tested against the last
                        // expression. When first and last are the same text, copying resumes only
                        // after a second line containing it, and if the last expression never
                        // appears, every remaining line is dropped.
                        if (formulaLines[i].Contains(_firstLockedExpression))
                        {
                            copyState = enumCopyState.FirstLockedFound;
                        }
                        else
                        {
                            newFormulaLines.Add(formulaLines[i]);
                        }
                        break;
                    case enumCopyState.FirstLockedFound:
                        if (formulaLines[i].Contains(_lastLockedExpression))
                        {
                            copyState = enumCopyState.AfterLastLockedFound;
                        }
                        break;
                    case enumCopyState.AfterLastLockedFound:
                        newFormulaLines.Add(formulaLines[i]);
                        break;
                }
            }
            return newFormulaLines;
        }
      
        /// <summary>
        /// Records the expressions of the first and last formulas IsFormulaLocked accepts, deletes
        /// every formula after the last one, and returns how many remain at the front. For example,
        /// 10 formulas with accepted ones at 3 and 5 lose 6 to 10 and the method returns 5;
        /// formulas before the first accepted one are kept as well. With none accepted, or an empty
        /// collection, it clears the collection and returns 0.
        /// </summary>
        private static int RemoveExistingFormulas(RTFormulas rtFormulas)
        {
            // Reset first, so bounds from an earlier collection never carry over into this one.
            _firstLockedExpression = "";
            _lastLockedExpression = "";
            int numberValuesForDelete = -1;

            // Forward scan from 1, since the collection is 1-based, to find the first accepted
            // formula.
            for (int i = 1; i <= rtFormulas.Count; i++)
            {
                RTFormula foundRTFormula = rtFormulas[i];
                if (IsFormulaLocked(foundRTFormula))
                {
                    _firstLockedExpression = foundRTFormula.Expression;
                    break;
                }
            }

            // Backward scan to find the last accepted formula; its index decides how much is
            // deleted. The value stays -1 when none is accepted.
            for (int i = rtFormulas.Count; i > 0; i--)
            {
                RTFormula foundRTFormula = rtFormulas[i];
                if (IsFormulaLocked(foundRTFormula))
                {
                    numberValuesForDelete = i;
                    _lastLockedExpression = foundRTFormula.Expression;
                    break;
                }
            }

            // The last formula is itself accepted, so nothing follows it to delete.
            if (numberValuesForDelete == rtFormulas.Count)
            {
                return numberValuesForDelete;
            }

            if (numberValuesForDelete >= 0)
            {
                // Deletes from the position right after the last accepted formula, for Count minus
                // that index formulas, which reaches the end of the collection.
                rtFormulas.Delete(numberValuesForDelete + 1, rtFormulas.Count - numberValuesForDelete);
                return numberValuesForDelete;
            }

            // Remove all old formulas
            rtFormulas.Clear();
            return 0;
        }

        /// <summary>
        /// Sets the values of an existing formula from a string.
        /// </summary>
        /// <param name="formula"></param>
        /// <param name="textLine"></param>

        internal static void SetFormulaByString(RTFormula formula, string textLine)
        {
            // A null formula is ignored rather than passed to the parser.
            if (formula == null)
                return;

            DeserializeString2Formula(formula, textLine);
        }

        /// <summary>
        /// Returns the collection of the first link whose Destination equals the ID, or null when
        /// none does.
        /// </summary>
        private static RTFormulas GetRTFormulas(List<RTFLinkInfo> linkResults, string mainframeID)
        {
            for (int i = 0; i < linkResults.Count; i++)
            {
                if (linkResults[i].Destination == mainframeID)
                {
                    return linkResults[i].DestinationRtFormulas;
                }
            }
            return null;
        }
        /// <summary>
        /// Converts a stream to a list with RTFormulaSets
        /// </summary>
        /// <param name="formulaStream"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        internal static List<RTFormulasSet> ReadFormulasFromStream(Stream formulaStream, out string errorMsg)
        {
            // Rewinds first, so a stream that was already read or written is parsed from its
            // start; this requires a seekable stream.
            formulaStream.Position = 0;
            errorMsg = string.Empty;
           
            // The reader picks the encoding from a byte-order mark if present, and disposing it
            // also closes formulaStream.
            using (StreamReader reader = new StreamReader(formulaStream, true))
            {
                return ReadFormulasFromString(reader.ReadToEnd(), out errorMsg);
            }
        }
        /// <summary>
        /// Converts a string to a list with RTFormulaSets
        /// </summary>
        /// <param name="strFormulas"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        internal static List<RTFormulasSet> ReadFormulasFromString(string strFormulas, out string errorMsg, bool skipFirstLine = true)
        {
            // Splits the text into groups. A first non-empty line starting with "Line#" is the
            // header and sets the column map; each "Mainframe ID:" line opens a new group; every
            // other non-empty line joins the current group, or an "UNKNOWN" group when none is
            // open yet. It returns null with "No formulas found" for null or empty text, and an
            // empty list for a header alone. For example, a header, "Mainframe ID:A" and two
            // formula lines give one group A with two lines.
            string firstLine = "";

            if (string.IsNullOrEmpty(strFormulas))
            {
                errorMsg = "No formulas found";
                return null;
            }
            // Reset the map to identity first, so text without a header is read in the fixed order
            // that saving writes, and a header from an earlier call has no effect.
            SetDefaultIndexes();

            List<RTFormulasSet> FormulaSets = new List<RTFormulasSet>();

            string[] lines = strFormulas.Split(new char[] { MAINFRAME_LINE_SEPARATOR[0], MAINFRAME_LINE_SEPARATOR[1] }, StringSplitOptions.None);

            int currentFormulaSetNumber = -1;
            errorMsg = string.Empty;
            int linecounter = 0;
            foreach (string oneLine in lines)
            {
                // Blank lines, including the empty pieces between "\r" and "\n", are ignored and
                // not counted.
                if (!string.IsNullOrEmpty(oneLine))
                {
                    linecounter++;
                    // Only the first non-empty line can be the header. A first line without the
                    // "Line#" prefix falls through and is handled like any other line, and a
                    // header-like line further down is treated as formula data.
                    if (linecounter == 1)
                    {
                        firstLine = oneLine;
                        if (oneLine.StartsWith(TAG_LINE_NUMBER))              // First Line
                        {
                            SetIndexArray(oneLine);
                            continue;
                        }
                    
                    }

                    if (oneLine.StartsWith(MAINFRAME_ID))                  // Start of a Mainframe
                    {
                        // New Formula
                        string temp = GetMainframeID(oneLine);
                        if (string.IsNullOrEmpty(temp))
                            temp = MAINFRAME_ID_UNKNOWN;

                        RTFormulasSet newFormulaSet = new RTFormulasSet(temp);
                        FormulaSets.Add(newFormulaSet);
                        currentFormulaSetNumber = FormulaSets.Count - 1;

                        // With skipFirstLine false, each group starts with the first line of the
                        // text (the header, when there is one) followed by its own "Mainframe ID:"
                        // line. By default neither is stored.
                        if (!skipFirstLine)
                        {
                            FormulaSets[currentFormulaSetNumber].FormulaLines.Add(firstLine);   // Add First line to the first position of the stream
                            FormulaSets[currentFormulaSetNumber].FormulaLines.Add(oneLine);
                        }
                    }
                    else
                    {
                        // Lines before any "Mainframe ID:" line go to a group named "UNKNOWN",
                        // which is created only once.
                        if (currentFormulaSetNumber == -1)
                        {
                            RTFormulasSet newFormulaSet = new RTFormulasSet(MAINFRAME_ID_UNKNOWN);
                            FormulaSets.Add(newFormulaSet);
                            currentFormulaSetNumber = FormulaSets.Count - 1;
                        }

                        if ((currentFormulaSetNumber > -1) && (currentFormulaSetNumber < FormulaSets.Count))
                        {
                            FormulaSets[currentFormulaSetNumber].FormulaLines.Add(oneLine);
                        }
                    }
                }
            }

            return FormulaSets;
        }

        /// <summary>
        /// Header texts in IDX_ order; SetIndexArray relies on entry i belonging to field i.
        /// </summary>
        private static string[] InitFieldsArray()
        {
            return new string[IDX_TOTAL_NUMBER_OF_ALL_FIELDS]{ TAG_LINE_NUMBER, 
                                                               TAG_NAME, 
                                                               TAG_FORMULA, 
                                                               TAG_UNITS, 
                                                               TAG_STORAGE_ENABLED, 
                                                               TAG_PRIMARYCOLOR,
                                                               TAG_RANGEMULTIPLIER,
                                                               TAG_RANGEOFFSET,
                                                               TAG_NUMBER_FORMATTING,
                                                               TAG_PUBLISH_ETHERCAT,
                                                               TAG_ETHERCAT_OBJECTID,
                                                               TAG_PUBLISH_TO_CAN,
                                                               TAG_CAN_MESSAGE_ID,
                                                               TAG_CAN_MESSAGE_STARTBIT,
                                                               TAG_PUBLISH_TO_GENDAQAPI,
                                                               TAG_FIELDBUSNAME,
                                                               TAG_PUBLISH_TO_XCP_ON_ETH};
        }

        /// <summary>
        /// Builds the column map from a header line. For example, "Line#\tName\tExpression" maps
        /// Line# to 0, Name to 1 and Expression to 2, and every other field to -1. Those fields are
        /// then not read, and the four publish flags are set to false.
        /// </summary>
        private static void SetIndexArray(string headerLine)
        {
            string[] formulaFields = headerLine.Split('\t');
            string[] allFields = InitFieldsArray();

            for (int i = 0; i < IDX_TOTAL_NUMBER_OF_ALL_FIELDS; i++)
            {
                _IndexArray[i] = GetIndex(formulaFields, allFields[i]);
            }
        }

        /// <summary>
        /// Gives the position of the first header column equal to the name, ignoring case, or -1.
        /// The whole column must match, so extra spaces around a header text make it miss.
        /// </summary>
        private static int GetIndex(string[] formulaFields, string fieldName)
        {
            for (int i = 0; i < formulaFields.Length; i++)
            {
                if (fieldName.Equals(formulaFields[i] , StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Maps each field to its own position, matching the column order that saving writes.
        /// </summary>
        private static void SetDefaultIndexes()
        {
            for (int i = 0; i < IDX_TOTAL_NUMBER_OF_ALL_FIELDS; i++)
            {
                _IndexArray[i] = i;
            }

            string[] allFields = InitFieldsArray();
                
        }

        /// <summary>
        /// Returns everything after "Mainframe ID:" unchanged, so "Mainframe ID:Rig1" gives "Rig1".
        /// A line without the prefix gives an empty string.
        /// </summary>
        internal static string GetMainframeID(string line)
        {
            if (line.StartsWith(MAINFRAME_ID))
            {
                int offset = MAINFRAME_ID.Length;
                return line.Substring(offset);
            }

            return string.Empty;
        }

        /// <summary>
        /// Deletes any existing file first, then builds the text and hands it to ExcelHelper. If
        /// building the text fails, the old file is already gone and nothing is written.
        /// </summary>
        public static bool SaveRTFormulasToExcelFile(string excelFileName, enumRTFormulasFlag rtFormulasFlag, out string errorMsg)
        {

            if ((string.IsNullOrEmpty(excelFileName)))
            {
                errorMsg = "Error no file name has been entered";
                return false;
            }

            RTFormulasManager manager = RTFormulasManager.Instance;

            errorMsg = string.Empty;
            if (File.Exists(excelFileName))       // Create an empty file if necessary
            {
                try
                {
                    File.Delete(excelFileName);
                }
                catch (Exception ex)
                {
                    errorMsg = "Error deleting '" + excelFileName + "' : " + ex.Message;
                    return false;
                }
            }

            string content;
            if (SaveRTFormulasToString(manager, out content, rtFormulasFlag, out errorMsg))
            {
               return ExcelHelper.SaveFormulasToExcel(excelFileName, content, out errorMsg);
            }
            return false;
        }
      
        /// <summary>
        /// Deletes any existing file, creates a new one and writes the text into it. If the text
        /// cannot be built, the newly created file is left in place, empty.
        /// </summary>
        public static bool SaveRTFormulasToFile(string rtfFileName, enumRTFormulasFlag rtFormulasFlag, out string errorMsg)
        {      
            if ((string.IsNullOrEmpty(rtfFileName)))
            {
                errorMsg = "Error no file name has been entered";
                return false;
            }

            RTFormulasManager manager = RTFormulasManager.Instance;

            errorMsg = string.Empty;
            if (File.Exists(rtfFileName))       // Create an empty file if necessary
            {
                try
                {
                    File.Delete(rtfFileName);
                }
                catch (Exception ex)
                {
                    errorMsg = "Error deleting '" + rtfFileName + "' : " + ex.Message;
                    return false;
                }
            }

            using (FileStream rtfOutObj = File.Create(rtfFileName))
            {
                return SaveRTFormulasToStream(manager, rtfOutObj, rtFormulasFlag, out errorMsg);
            }

        }

        /// <summary>
        /// Creates a stream of the current RTFormula set
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="fileStream"></param>
        /// <param name="rtFormulasFlag"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public static bool SaveRTFormulasToStream(RTFormulasManager manager, Stream fileStream, enumRTFormulasFlag rtFormulasFlag, out string errorMsg)
        {

            // Disposing the writer flushes the text and closes fileStream, so the caller cannot
            // use the stream afterwards. Any exception, including one during that flush, becomes
            // false with its message.
            try
            {
                errorMsg = string.Empty;

                
                using (StreamWriter oColWrite = new StreamWriter(fileStream))
                {
                    string strFormulas;
                    if (SaveRTFormulasToString(manager, out strFormulas, rtFormulasFlag, out errorMsg))
                    {
                        oColWrite.Write(strFormulas);
                        return true;
                    }
                    else
                        return false;
                }
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                return false;
            }
        }
    
       /// <summary>
       /// Concatenates every non-empty collection into one text, with a single header at the top.
       /// For example, collection A with 2 formulas and collection B with 1 give: header,
       /// "Mainframe ID:A", 2 lines, "Mainframe ID:B", 1 line, each ended by "\r\n". It returns
       /// false with "No Formulas found" when nothing was written.
       /// </summary>
       public static  bool SaveRTFormulasToString(RTFormulasManager manager, out string strFormulas, enumRTFormulasFlag rtFormulasFlag, out string errorMsg)
        {
            errorMsg = string.Empty;
            strFormulas = string.Empty;

            ReadOnlyCollection<RTFormulas> rtFormulasCollection = manager.GetFormulas();
            if (rtFormulasCollection == null)
            {
                errorMsg = "No Formulas found";
                return false;
            }
            if (rtFormulasCollection.Count < 1)
            {
                errorMsg = "No Formulas found";
                return false;
            }

            bool addHeader = true;

            foreach (RTFormulas rtFormulas in rtFormulasCollection)
            {
                string newStrFormulas;
                if (rtFormulas.Count > 0)
                {
                    if (rtFormulasSaveRTFormulasToString(rtFormulas, out newStrFormulas, rtFormulasFlag, out errorMsg, addHeader))
                    {
                        addHeader = false; // Per file 1 header
                        strFormulas = strFormulas + newStrFormulas;
                    }
                }
            }


            if (string.IsNullOrEmpty(strFormulas))
            {
                errorMsg = "No Formulas found";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the text for one collection: an optional header based on the flag, a "Mainframe
        /// ID:" line with the parent's name, then one line per formula. It returns false only when
        /// the collection has no formulas.
        /// </summary>
        internal static bool rtFormulasSaveRTFormulasToString(RTFormulas rtFormulas, out string strFormulas, enumRTFormulasFlag rtFormulasFlag, out string errorMsg, bool addHeader)
        {
       
            errorMsg = string.Empty;
            strFormulas = string.Empty;

            ReadOnlyCollection<RTFormula> formulas = rtFormulas.GetRTFormulas();
            if (formulas.Count < 1)
            {
                errorMsg = "No Formulas found";
                return false;
            }

            if (addHeader && (formulas.Count > 0))
                strFormulas = Formula2StringHeaders(formulas[0], rtFormulasFlag) + MAINFRAME_LINE_SEPARATOR;

            if (formulas != null)
            {
                strFormulas = strFormulas + MAINFRAME_ID +  rtFormulas.Parent.Name + MAINFRAME_LINE_SEPARATOR;
                foreach (RTFormula rtFormula in formulas)
                {
                    strFormulas = strFormulas + Formula2String(rtFormula, rtFormulasFlag) + MAINFRAME_LINE_SEPARATOR;
                }
            }
            return true;
        }
      

        /// <summary>
        /// A null formula gives an empty string, which the loader skips as a blank line.
        /// </summary>
        internal static string Formula2String(RTFormula formula, enumRTFormulasFlag rtFormulasFlag)
        {
            string sLine = string.Empty;
            if (formula == null)
                return sLine;

            return SerializeFormula2String(formula, rtFormulasFlag);
        }

        /// <summary>
        /// The formula is only checked for null; the header text depends on the flag alone.
        /// </summary>
        internal static string Formula2StringHeaders(RTFormula formula, enumRTFormulasFlag rtFormulasFlag)
        {
            string sLine = string.Empty;
            if (formula == null)
                return sLine;

            return SerializeFormula2StringHeaders(formula, rtFormulasFlag);
        }

        /// <summary>
        /// Writes one formula's fields in IDX_ order, joined by tabs: 9 columns for OnlyFormulas
        /// and 17 for FormulasAndPublishing. Booleans and numbers go through XmlConvert, so they
        /// come out as "true"/"false" and with a "." decimal point whatever the culture, which is
        /// the form the loader parses back.
        /// </summary>
        private static string SerializeFormula2String(RTFormula formula, enumRTFormulasFlag rtFormulasFlag)
        {
            try
            {
                int total_number_of_fields = IDX_TOTAL_NUMBER_OF_ALL_FIELDS;
                if (rtFormulasFlag == enumRTFormulasFlag.OnlyFormulas)
                {
                    total_number_of_fields = IDX_TOTAL_NUMBER_OF_FORMULA_FIELDS;
                }
                string[] formulaInfoForSerialization = new string[total_number_of_fields];

                formulaInfoForSerialization[IDX_LINENR] = (formula.LineNumber).ToString();
                formulaInfoForSerialization[IDX_NAME] = formula.Name;
                formulaInfoForSerialization[IDX_FORMULA] = formula.Expression;
                formulaInfoForSerialization[IDX_UNITS] = formula.Units;
                formulaInfoForSerialization[IDX_STORAGE_ENABLED] = XmlConvert.ToString(formula.StorageEnabled);
                // The colour is written as HTML colour text (a colour name or #RRGGBB) and read
                // back with ColorTranslator.FromHtml.
                formulaInfoForSerialization[IDX_PRIMARYCOLOR] = ColorTranslator.ToHtml(formula.PrimaryColor);
                formulaInfoForSerialization[IDX_RANGE_MULTIPLIER] = XmlConvert.ToString(formula.RangeMultiplier);
                formulaInfoForSerialization[IDX_RANGE_OFFSET] = XmlConvert.ToString(formula.RangeOffset);
                formulaInfoForSerialization[IDX_NUMBER_FORMATTING] = formula.NumberFormatting;
                if (rtFormulasFlag == enumRTFormulasFlag.FormulasAndPublishing)
                {
                    // Publishing fields
                    formulaInfoForSerialization[IDX_PUBLISH_TO_ETHERCAT] = XmlConvert.ToString(formula.PublishToEtherCAT);
                        // A null object ID, message ID or start bit is written as an empty column,
                        // and the loader leaves the formula's value unchanged for an empty column.
                        string tempID = string.Empty;
                        if (formula.EtherCATOneBasedObjectID != null)
                            tempID = XmlConvert.ToString(formula.EtherCATOneBasedObjectID.Value);

                    formulaInfoForSerialization[IDX_PUBLISH_TO_CAN] = XmlConvert.ToString(formula.PublishToCAN);
                    formulaInfoForSerialization[IDX_ETHERCAT_OBJECTID] = tempID;

                        tempID = string.Empty;
                        if (formula.CANMessageID != null)
                            tempID = XmlConvert.ToString(formula.CANMessageID.Value);

                    formulaInfoForSerialization[IDX_CAN_MESSAGE_ID] = tempID;

                        string tempBits = string.Empty;
                        if (formula.CANMessageStartBit != null)
                            tempBits = XmlConvert.ToString(formula.CANMessageStartBit.Value);

                    formulaInfoForSerialization[IDX_CAN_MESSAGE_START_BIT] = tempBits;
                    formulaInfoForSerialization[IDX_PUBLISH_TO_GENDAQAPI] = XmlConvert.ToString(formula.PublishToGENDAQAPI);
                    formulaInfoForSerialization[IDX_FIELDBUSNAME] = formula.FieldBusName;
                    formulaInfoForSerialization[IDX_PUBLISH_TO_XCP_ON_ETH] = XmlConvert.ToString(formula.PublishToXCPonEthernet);
                }
              
                // Joins the fields with tabs; for example, "1", "Speed" and "a*2" give
                // "1\tSpeed\ta*2".
                string retVal = formulaInfoForSerialization[0];
                for (int i = 1; i < formulaInfoForSerialization.Length; i++)
                {
                    retVal += SEPARATOR + formulaInfoForSerialization[i];
                }
                return retVal;
            }
            catch (Exception ex)
            {
                // On failure the line becomes empty, so this formula drops out on reload.
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Sets a formula values by a string.
        /// </summary>
        /// <param name="formula"></param>
        /// <param name="formulaAsText"></param>
       
        private static void DeserializeString2Formula(RTFormula formula, string formulaAsText)
        {
            // Applies one tab-separated line to a formula through the column map. A field is set
            // only when the header has its column and the line is long enough; otherwise the field
            // keeps its value, except the four publish flags, which become false. The line-number
            // column is never read. A parse error stops at that field with nothing reported:
            // fields before it are set and fields after it are not.
            try
            {
                string[] formulaSplitted;
                formulaSplitted = formulaAsText.Split(SEPARATOR);
           
                int size = formulaSplitted.Length;

                if (_IndexArray[IDX_NAME] >= 0 && size > _IndexArray[IDX_NAME])
                {
                    formula.Name = formulaSplitted[_IndexArray[IDX_NAME]];
                }

                if (_IndexArray[IDX_FORMULA] >= 0 && size > _IndexArray[IDX_FORMULA])
                {
                    formula.Expression = formulaSplitted[_IndexArray[IDX_FORMULA]];
                }

                if (_IndexArray[IDX_UNITS] >= 0 && size > _IndexArray[IDX_UNITS])
                {
                    formula.Units = formulaSplitted[_IndexArray[IDX_UNITS]];
                }

                if (_IndexArray[IDX_STORAGE_ENABLED] >= 0 && size > _IndexArray[IDX_STORAGE_ENABLED])
                {
                    // Lower-casing lets "TRUE" or "True" from a spreadsheet parse, since
                    // XmlConvert.ToBoolean accepts only lower-case "true"/"false" or "1"/"0".
                    formula.StorageEnabled = XmlConvert.ToBoolean(formulaSplitted[_IndexArray[IDX_STORAGE_ENABLED]].ToLowerInvariant());
                }

                if (_IndexArray[IDX_PRIMARYCOLOR] >= 0 && size > _IndexArray[IDX_PRIMARYCOLOR])
                {
                    formula.PrimaryColor = ColorTranslator.FromHtml(formulaSplitted[_IndexArray[IDX_PRIMARYCOLOR]]);
                }

                if (_IndexArray[IDX_RANGE_MULTIPLIER] >= 0 && size > _IndexArray[IDX_RANGE_MULTIPLIER])
                {
                     formula.RangeMultiplier = XmlConvert.ToDouble(formulaSplitted[_IndexArray[IDX_RANGE_MULTIPLIER]]);
                
                }

                if (_IndexArray[IDX_RANGE_OFFSET] >= 0 && size > _IndexArray[IDX_RANGE_OFFSET])
                {
                     formula.RangeOffset = XmlConvert.ToDouble(formulaSplitted[_IndexArray[IDX_RANGE_OFFSET]]);
                
                }

                if (_IndexArray[IDX_NUMBER_FORMATTING] >= 0 && size > _IndexArray[IDX_NUMBER_FORMATTING])
                {
                    formula.NumberFormatting = formulaSplitted[_IndexArray[IDX_NUMBER_FORMATTING]];
                }
                    
                if (_IndexArray[IDX_PUBLISH_TO_ETHERCAT] >= 0 && size > _IndexArray[IDX_PUBLISH_TO_ETHERCAT])
                {
                    formula.PublishToEtherCAT = XmlConvert.ToBoolean(formulaSplitted[_IndexArray[IDX_PUBLISH_TO_ETHERCAT]].ToLowerInvariant());
                }
                else
                {
                    formula.PublishToEtherCAT = false;
                }

                // An empty ID column leaves the existing ID as it is rather than clearing it.
                if (_IndexArray[IDX_ETHERCAT_OBJECTID] >= 0 && size > _IndexArray[IDX_ETHERCAT_OBJECTID] && !string.IsNullOrEmpty(formulaSplitted[_IndexArray[IDX_ETHERCAT_OBJECTID]]))
                {
                    formula.EtherCATOneBasedObjectID = XmlConvert.ToInt32(formulaSplitted[_IndexArray[IDX_ETHERCAT_OBJECTID]]);
                }
                
                if (_IndexArray[IDX_PUBLISH_TO_CAN] >= 0 && size > _IndexArray[IDX_PUBLISH_TO_CAN])
                {
                    formula.PublishToCAN = XmlConvert.ToBoolean(formulaSplitted[_IndexArray[IDX_PUBLISH_TO_CAN]].ToLowerInvariant());
                }
                else
                {
                    formula.PublishToCAN = false;
                }

                if (_IndexArray[IDX_CAN_MESSAGE_ID] >= 0 && size > _IndexArray[IDX_CAN_MESSAGE_ID] && !string.IsNullOrEmpty(formulaSplitted[_IndexArray[IDX_CAN_MESSAGE_ID]]))
                {
                    formula.CANMessageID = XmlConvert.ToInt32(formulaSplitted[_IndexArray[IDX_CAN_MESSAGE_ID]]);
                }

                if ((_IndexArray[IDX_CAN_MESSAGE_START_BIT] >= 0 && size > _IndexArray[IDX_CAN_MESSAGE_START_BIT]) && !string.IsNullOrEmpty(formulaSplitted[_IndexArray[IDX_CAN_MESSAGE_START_BIT]]))
               {
                    formula.CANMessageStartBit = XmlConvert.ToInt32(formulaSplitted[_IndexArray[IDX_CAN_MESSAGE_START_BIT]]);
                }
                    
                if (_IndexArray[IDX_PUBLISH_TO_GENDAQAPI] >= 0 && size > _IndexArray[IDX_PUBLISH_TO_GENDAQAPI])
                {
                    formula.PublishToGENDAQAPI = XmlConvert.ToBoolean(formulaSplitted[_IndexArray[IDX_PUBLISH_TO_GENDAQAPI]].ToLowerInvariant());
                }
                else
                {
                    formula.PublishToGENDAQAPI = false;
                }

                if (_IndexArray[IDX_FIELDBUSNAME] >= 0 && size > _IndexArray[IDX_FIELDBUSNAME])
                {
                    formula.FieldBusName = formulaSplitted[_IndexArray[IDX_FIELDBUSNAME]];
                }
                    
                if (_IndexArray[IDX_PUBLISH_TO_XCP_ON_ETH] >= 0 && size > _IndexArray[IDX_PUBLISH_TO_XCP_ON_ETH])
                {
                    formula.PublishToXCPonEthernet = XmlConvert.ToBoolean(formulaSplitted[_IndexArray[IDX_PUBLISH_TO_XCP_ON_ETH]].ToLowerInvariant());
                }
                else
                {
                    formula.PublishToXCPonEthernet = false;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds the header with the same column count and order that SerializeFormula2String uses
        /// for the same flag, so each header column sits above its value.
        /// </summary>
        private static string SerializeFormula2StringHeaders(RTFormula formula, enumRTFormulasFlag rtFormulasFlag)
        {
            try
            {
                int total_number_of_fields = IDX_TOTAL_NUMBER_OF_ALL_FIELDS;
                if (rtFormulasFlag == enumRTFormulasFlag.OnlyFormulas)
                {
                    total_number_of_fields = IDX_TOTAL_NUMBER_OF_FORMULA_FIELDS;
                }

                string[] formulaInfoForSerialization = new string[total_number_of_fields];

                formulaInfoForSerialization[IDX_LINENR] = TAG_LINE_NUMBER;
                formulaInfoForSerialization[IDX_NAME] = TAG_NAME;
                formulaInfoForSerialization[IDX_FORMULA] = TAG_FORMULA;
                formulaInfoForSerialization[IDX_UNITS] = TAG_UNITS;
                formulaInfoForSerialization[IDX_STORAGE_ENABLED] = TAG_STORAGE_ENABLED;
                formulaInfoForSerialization[IDX_PRIMARYCOLOR] = TAG_PRIMARYCOLOR;
                formulaInfoForSerialization[IDX_RANGE_MULTIPLIER] = TAG_RANGEMULTIPLIER;
                formulaInfoForSerialization[IDX_RANGE_OFFSET] = TAG_RANGEOFFSET;
                formulaInfoForSerialization[IDX_NUMBER_FORMATTING] = TAG_NUMBER_FORMATTING;

                if (rtFormulasFlag == enumRTFormulasFlag.FormulasAndPublishing)
                {
                    // Publishing fields

                    formulaInfoForSerialization[IDX_PUBLISH_TO_ETHERCAT] = TAG_PUBLISH_ETHERCAT;
                    formulaInfoForSerialization[IDX_ETHERCAT_OBJECTID] = TAG_ETHERCAT_OBJECTID;

                    formulaInfoForSerialization[IDX_PUBLISH_TO_CAN] = TAG_PUBLISH_TO_CAN;
                    formulaInfoForSerialization[IDX_CAN_MESSAGE_ID] = TAG_CAN_MESSAGE_ID;
                    formulaInfoForSerialization[IDX_CAN_MESSAGE_START_BIT] = TAG_CAN_MESSAGE_STARTBIT;

                    formulaInfoForSerialization[IDX_PUBLISH_TO_GENDAQAPI] = TAG_PUBLISH_TO_GENDAQAPI;
                    formulaInfoForSerialization[IDX_FIELDBUSNAME] = TAG_FIELDBUSNAME;
                    formulaInfoForSerialization[IDX_PUBLISH_TO_XCP_ON_ETH] = TAG_PUBLISH_TO_XCP_ON_ETH;
                }

                string retVal = formulaInfoForSerialization[0];
                for (int i = 1; i < formulaInfoForSerialization.Length; i++)
                {
                    retVal += SEPARATOR + formulaInfoForSerialization[i];
                }
                return retVal;


            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// True only when the capabilities of both the name and the expression have a SettingUsage
        /// that is neither 0 nor NotVisible. A null formula gives false.
        /// </summary>
        private static bool IsFormulaLocked(RTFormula formula)
        {
            if (formula == null)
                return false;
      
            Capabilities capabilities = formula.GetCapabilities(RTFormulaCapabilities.RTFormulaCapabilities_Name);
            if ((capabilities.SettingUsage == 0) || (capabilities.SettingUsage == CtrlSettingUsage.CtrlSettingUsage_NotVisible))
            {
                return false;
            }

            capabilities = formula.GetCapabilities(RTFormulaCapabilities.RTFormulaCapabilities_Expression);
            if ((capabilities.SettingUsage == 0) || (capabilities.SettingUsage == CtrlSettingUsage.CtrlSettingUsage_NotVisible))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// States of RemoveLockedFormulas: copying, skipping after the first bound, and copying
        /// again after the last bound.
        /// </summary>
        enum enumCopyState
        {
            BeforeFirstLockedFound,
            FirstLockedFound,
            AfterLastLockedFound
        }
    }
}
