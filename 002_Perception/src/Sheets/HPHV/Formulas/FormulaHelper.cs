using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Perception.Sheets.HPHV.Formulas
{
    /// <summary>
    /// Builds the switchgear formula block and merges it with the user's own formulas in the
    /// formula sheet. The sheet is indexed from 1, so every sheet loop and offset below starts at 1
    /// rather than 0.
    /// </summary>
    internal class FormulaHelper
    {
        /// <summary>
        /// These marker texts are matched exactly against formula expressions to find where the
        /// generated block starts and ends, so the generated formulas must emit them verbatim as
        /// expressions.
        /// </summary>
        internal const string START_REGION_SWITCHGEAR_FORMULAS = "#region Switchgear Formulas";
        internal const string END_REGION_SWITCHGEAR_FORMULAS = "#endregion Switchgear Formulas";

        /// <summary>
        /// Remembers the last choice in the duplicates dialog for the rest of the process and
        /// preselects it the next time the dialog opens.
        /// </summary>
        internal static bool _RenameDuplicates = true;
        /// <summary>
        /// Returns false with strError set when there is nothing to generate or the user cancels.
        /// Any exception is reported as a warning and also returns false.
        /// </summary>
        internal static bool CreateFormulas_HPHV(HPHVSetup hPHVSetup, FormulaDatabase.FormulaDB formulaDB, out string strError)
        {
            strError = string.Empty;
            try
            {
                try
                {
                    // Events stay suppressed while the sheet is cleared and refilled, so listeners
                    // see one full refresh in the finally block instead of a change per line.
                    formulaDB.Formulas.SupressEvents(true);
                    List<HPHVFormula> lstFormulas = new List<HPHVFormula>();
                    hPHVSetup.CreateFormulas(lstFormulas);

                    //Add the list of generated formulas
                    if (!AddFormulas(formulaDB.Formulas, lstFormulas, out strError))
                        return false;
                }
                finally
                {
                    formulaDB.Formulas.SupressEvents(false);
                    formulaDB.Formulas.FireAllLinesChanged();
                }
            }
            catch (Exception ex)
            {
                Win32.percLib32.PERC_ASSERT_WARNING(false, "There is a problem generating the formulas: '" + ex.Message + "'");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rebuilds the sheet as the top user formulas, then the generated formulas, then the
        /// bottom user formulas. Name clashes are either renamed or resolved by dropping all user
        /// formulas. An empty generated list is an error and leaves the sheet untouched.
        /// </summary>
        static bool AddFormulas(FormulaDatabase.Formulas formulas, List<HPHVFormula> lstFormulas, out string strError)
        {
            strError = string.Empty;
            if (formulas == null)
                return false;

            if (lstFormulas.Count == 0)
            {
                strError = "No generated formulas created";
                return false;
            }

            List<HPHVFormula> lstUserFormulasAtTheTop = new List<HPHVFormula>();
            GetUserFormulasAtTheTop(formulas, lstUserFormulasAtTheTop);

            List<int> duplicateIndexes = new List<int>();
            if (lstUserFormulasAtTheTop.Count > 0)
                findDuplicates(lstFormulas, lstUserFormulasAtTheTop, duplicateIndexes);

            List<HPHVFormula> lstUserFormulasAtTheBottom = new List<HPHVFormula>();
            // GetUserFormulasAtTheBottom sets this itself. The value is not used again here.
            int nFormulasIndexOffset = -1;
            GetUserFormulasAtTheBottom(formulas, lstUserFormulasAtTheBottom, ref nFormulasIndexOffset);
            List<int> duplicateIndexes2 = new List<int>();
            if (lstUserFormulasAtTheBottom.Count > 0)
                findDuplicates(lstFormulas, lstUserFormulasAtTheBottom, duplicateIndexes2);

            if (duplicateIndexes.Count > 0 || duplicateIndexes2.Count > 0)
            {
                //There are duplicates... Show the duplicate message box
                using (DuplicateFormulasMessageBox msgBox = new DuplicateFormulasMessageBox())
                {
                    msgBox.radioRenameDuplicates.Checked = _RenameDuplicates;
                    msgBox.radioRemoveAll.Checked = !_RenameDuplicates;

                    //First add the Duplicates at the top
                    for (int i = 0; i < duplicateIndexes.Count; i++)
                    {
                        int pos = duplicateIndexes[i];
                        // pos + 1 gives a 1-based position within that user list, not a row number
                        // in the sheet.
                        string strDuplicate = string.Format("Formula[{0}]: {1}\t{2}", pos + 1, lstUserFormulasAtTheTop[pos].Name, lstUserFormulasAtTheTop[pos].Expression);
                        msgBox.lstBoxDuplicates.Items.Add(strDuplicate);
                    }
                    //Next add the bottom ones
                    for (int i = 0; i < duplicateIndexes2.Count; i++)
                    {
                        int pos = duplicateIndexes2[i];
                        string strDuplicate = string.Format("Formula[{0}]: {1}\t{2}", pos + 1, lstUserFormulasAtTheBottom[pos].Name, lstUserFormulasAtTheBottom[pos].Expression);
                        msgBox.lstBoxDuplicates.Items.Add(strDuplicate);
                    }

                    // Cancelling returns before the sheet is cleared, so the existing formulas
                    // stay as they were.
                    if (msgBox.ShowDialog() != DialogResult.OK)
                    {
                        strError = "No formulas generated because of duplicates";
                        return false;
                    }

                    // Renaming changes only the user formulas. Generated names always keep their
                    // names.
                    if (msgBox.radioRenameDuplicates.Checked)
                    {
                        //We will rename
                        SolveDuplicates(lstUserFormulasAtTheTop, lstFormulas, lstUserFormulasAtTheBottom);
                        _RenameDuplicates = true;
                    }
                    else
                    {
                        //We will not use user formulas. Everything will be overriden
                        lstUserFormulasAtTheTop.Clear();
                        lstUserFormulasAtTheBottom.Clear();
                        _RenameDuplicates = false;
                    }
                }
            }

            //First set the right size of formulas sheet
            formulas.Clear();
            // After Clear the count is expected to be zero, so this inserts exactly as many rows
            // as the three lists need. For example, 2 top + 10 generated + 3 bottom inserts 15
            // rows, starting at row 1.
            formulas.Insert(1, lstUserFormulasAtTheTop.Count + lstFormulas.Count + lstUserFormulasAtTheBottom.Count - formulas.Count);

            if (lstUserFormulasAtTheTop.Count > 0)
            {
                if (!AddFormulasFromList(formulas, lstUserFormulasAtTheTop, 0, out strError))
                    return false;
            }

            // The generated block starts right after the top user formulas. The bottom block
            // starts after both of the earlier lists.
            int nUserOffset = lstUserFormulasAtTheTop.Count;
            if (!AddFormulasFromList(formulas, lstFormulas, nUserOffset, out strError))
                return false;

            if (lstUserFormulasAtTheBottom.Count > 0)
            {
                nUserOffset = lstUserFormulasAtTheTop.Count + lstFormulas.Count;
                if (!AddFormulasFromList(formulas, lstUserFormulasAtTheBottom, nUserOffset, out strError))
                    return false;
            }

            strError = string.Empty;
            return true;
        }

        /// <summary>
        /// Renames user formulas whose names clash with generated ones. Every new name is also
        /// propagated into the user formulas' expressions. Top formulas are also checked against
        /// bottom names. The bottom pass checks a clash only against generated names, but each new
        /// candidate must be free in both generated and bottom names.
        /// </summary>
        private static void SolveDuplicates(List<HPHVFormula> lstUserFormulasAtTop, List<HPHVFormula> lstGeneratedFormulas, List<HPHVFormula> lstUserFormulasAtBottom)
        {
            //Start with the user formulas that are on top of the generated formulas.
            //Renaming is different depending where you can rename. If it is the user formula list at the top, the first position
            //is the one that will be preserved. On the other hand, if it is a duplicate in the user formula list at the bottom, the last one
            //will be preserved. In all cases the names in the generated formula list are preserved.

            //First do the user formula at the top
            string newExpression = string.Empty;
            string name = string.Empty;
            int index = -1;
            for (int i = 0; i < lstUserFormulasAtTop.Count; i++)
            {
                name = lstUserFormulasAtTop[i].Name;
                if (string.IsNullOrEmpty(name))
                    continue;//Ignoring this line
                // The original name is kept in a separate variable because ReplaceNameInList may
                // already have rewritten other entries.
                newExpression = name;
                index = findEntryIndex(lstGeneratedFormulas, name);
                if (index == -1)
                    index = findEntryIndex(lstUserFormulasAtBottom, name);
                if (index > -1)
                {
                    //We store the original name because the expression could have been changed before so we could not find index with it
                    string existingName = name;
                    //We have a duplicate in the generated or bottom formulas.... so we try to find a new name not already included in string
                    do
                    {
                        // Each pass appends or increments a numeric suffix: "Vmax" becomes
                        // "Vmax_1", then "Vmax_2", until the name is free. New names are not
                        // checked against top-list names.
                        newExpression = GetNextName(newExpression);
                        index = findEntryIndex(lstGeneratedFormulas, newExpression);
                        if (index == -1)
                            index = findEntryIndex(lstUserFormulasAtBottom, newExpression);
                    } while (index > -1);//If index < 0 then we can exit while

                    //Rename the top user formula name
                    lstUserFormulasAtTop[i].Name = newExpression;

                    //Rename all expressions in the two lists where it appears
                    ReplaceNameInList(existingName, newExpression, lstUserFormulasAtTop, lstUserFormulasAtBottom);
                }
            }

            // Empty names are not skipped here. findEntryIndex returns -1 for an empty name, so
            // they are never renamed.
            for (int i = 0; i < lstUserFormulasAtBottom.Count; i++)
            {
                name = lstUserFormulasAtBottom[i].Name;
                //Calculate a new candidate
                newExpression = name;
                index = findEntryIndex(lstGeneratedFormulas, name);
                if (index > -1)
                {
                    //We have a duplicate in the generated formulas.... so we try to find a new name not already included in string
                    do
                    {
                        newExpression = GetNextName(newExpression);
                        index = findEntryIndex(lstGeneratedFormulas, newExpression);
                        if (index == -1)
                            index = findEntryIndex(lstUserFormulasAtBottom, newExpression);
                    } while (index > -1);//If index < 0 then we can exit while
                    //Rename the bottom user formula
                    lstUserFormulasAtBottom[i].Name = newExpression;
                    //Rename all expressions in the two lists where it appears
                    ReplaceNameInList(name, newExpression, lstUserFormulasAtTop, lstUserFormulasAtBottom);
                }
            }
        }

        /// <summary>
        /// Only whole names are replaced, so a name that merely contains existingName is kept.
        /// For example, replacing "I1" with "I_2" leaves "I10" as it is.
        /// </summary>
        static void ReplaceNameInList(string existingName, string newName, List<HPHVFormula> lstUserFormulasAtTop, List<HPHVFormula> lstUserFormulasAtBottom)
        {
            string wholeName = @"(?<!\w)" + Regex.Escape(existingName) + @"(?!\w)";
            for (int i = 0; i < lstUserFormulasAtTop.Count; i++)
            {
                if (lstUserFormulasAtTop[i].Expression.Contains(existingName))
                    lstUserFormulasAtTop[i].Expression = Regex.Replace(lstUserFormulasAtTop[i].Expression, wholeName, newName);
            }
            for (int i = 0; i < lstUserFormulasAtBottom.Count; i++)
            {
                if (lstUserFormulasAtBottom[i].Expression.Contains(existingName))
                    lstUserFormulasAtBottom[i].Expression = Regex.Replace(lstUserFormulasAtBottom[i].Expression, wholeName, newName);
            }
        }

        /// <summary>
        /// Gets the next name given a strName.
        /// </summary>
        /// <param name="strName">This name follows the pattern: "baseName5" or "baseName_5" and "Result70_ms"</param>
        /// <returns>The next name. In the case of "baseName5" it will be: "baseName_6". Same for all the other cases</returns>
        private static string GetNextName(string strName)
        {
            //To work we need to get the base name BaseName, the sequence 5, and the number of digits.
            //This will work because the name always have a numeric number... even in the case of "baseName" followed by "5" that
            //indicates testing number 5. In this case the result of GetNextName will be "baseName_" + "6"

            string baseName;
            int nSeqNum;
            int nDigits;
            GetNameAndNumber(strName, out baseName, out nSeqNum, out nDigits);
            if (!baseName.EndsWith("_"))
                baseName += "_";
            int nextSeqNum = nSeqNum + 1;
            string format = string.Empty;
            for (int i = 0; i < nDigits; i++)
                format += "0";

            // The "00…" format pads to at least nDigits digits and never truncates: "X_99" gives
            // "X_100".
            return baseName + nextSeqNum.ToString(format);
        }

        /// <summary>
        /// Splits off the trailing run of digits. "Result70_ms" has no trailing digits, so the
        /// whole name is the base and the number is 0. For a name made only of digits the base
        /// stays the full name. A digit run longer than int can hold fails TryParse and gives 0.
        /// </summary>
        private static void GetNameAndNumber(string strFullName, out string strBaseName, out int nSeqNumber, out int nDigits)
        {
            nSeqNumber = 0; strBaseName = strFullName; nDigits = 0;
            string strDigits = string.Empty;
            for (int i = strFullName.Length - 1; i >= 0; i--)
            {
                if (Char.IsDigit(strFullName[i]))
                {
                    strDigits = strFullName[i].ToString() + strDigits;
                    nDigits++;
                }
                else
                {
                    strBaseName = strFullName.Substring(0, i + 1);
                    break;
                }
            }
            if (int.TryParse(strDigits, out int seqNum))
                nSeqNumber =  seqNum;
        }
        static bool findDuplicates(List<HPHVFormula> lstGeneratedFormulas, List<HPHVFormula> lstUserFormulas, List<int> duplicateIndexes)
        {
            for (int i = 0; i < lstUserFormulas.Count; i++)
            {
                if (findEntryIndex(lstGeneratedFormulas, lstUserFormulas[i].Name) > -1)
                {
                    //We found a duplicate
                    duplicateIndexes.Add(i);
                }
            }

            return (duplicateIndexes.Count > 0);
        }
        /// <summary>
        /// Uses an exact, case-sensitive name match. Empty or null names never match.
        /// </summary>
        static int findEntryIndex(List<HPHVFormula> lstGeneratedFormulas, string name)
        {
            if (string.IsNullOrEmpty(name))
                return -1;
            for (int i = 0; i < lstGeneratedFormulas.Count; i++)
            {
                if (lstGeneratedFormulas[i].Name == name)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Writes the list into the sheet starting at row nUserIndexOffset + 1, because the sheet
        /// is 1-based. Name, expression and units are trimmed. A null name, expression or units
        /// throws inside the try, and the method returns false.
        /// </summary>
        static bool AddFormulasFromList(FormulaDatabase.Formulas formulas, List<HPHVFormula> lstFormulas, int nUserIndexOffset, out string strError)
        {
            string name = string.Empty;
            string formulaExpression = string.Empty;
            string units = string.Empty;
            for (int i = 0; i < lstFormulas.Count; i++)
            {
                // The bound compares i with the whole sheet count and ignores the offset, so it
                // does not by itself keep i + offset + 1 within the sheet.
                if (i >= formulas.Count)
                {
                    Win32.percLib32.PERC_ASSERT_ERROR(false, "There are not enough formulas available in the Formula Database");
                    break;
                }
                FormulaDatabase.Formula f = formulas[i + nUserIndexOffset + 1];
                if (f == null)
                {
                    Win32.percLib32.PERC_ASSERT_ERROR(false, "Formula cannot be null");
                    break;
                }
                try
                {
                    name = lstFormulas[i].Name.Trim();
                    formulaExpression = lstFormulas[i].Expression.Trim();
                    units = lstFormulas[i].Units.Trim();
                    f.Name = name;
                    f.Expression = formulaExpression;
                    f.Units = units;
                }
                catch (Exception)
                {
                    strError = "Can not add the formula: Name: " + name + " - " + formulaExpression;
                    return false;
                }
            }

            strError = string.Empty;
            return true;
        }

        /// <summary>
        /// Collects the rows before the start marker. The row directly before the marker is
        /// dropped, because it is treated as part of the generated block. An empty sheet gives
        /// nothing.
        /// </summary>
        private static void GetUserFormulasAtTheTop(FormulaDatabase.Formulas formulas, List<HPHVFormula> lstUserFormulas)
        {
            if (formulas == null)
                return;
            if (formulas.Count < 1)
                return;
            for (int i = 1; i <= formulas.Count; i++)
            {
                if (formulas[i]?.Expression == START_REGION_SWITCHGEAR_FORMULAS)
                {
                    //we found the switch gear start formulas. So it ends the the searching
                    //But we remove last introduced formula (the line just before the region start)
                    if (lstUserFormulas.Count > 0)
                        lstUserFormulas.RemoveAt(lstUserFormulas.Count - 1);
                    return;
                }
                // When no start marker exists, every row becomes a top user formula. Only in that
                // case are trailing empty rows trimmed below.
                lstUserFormulas.Add(new HPHVFormula(formulas[i].Name, formulas[i].Expression,formulas[i].Units));
            }
            //Remove the empty trailing lines;
            for (int i = lstUserFormulas.Count - 1; i >= 0; i--)
            {
                if (!string.IsNullOrEmpty(lstUserFormulas[i].Name) ||
                    !string.IsNullOrEmpty(lstUserFormulas[i].Expression) ||
                    !string.IsNullOrEmpty(lstUserFormulas[i].Units))
                    break;
                lstUserFormulas.RemoveAt(i);
            }
        }
        /// <summary>
        /// Collects every row after the row that follows the end marker. The marker row and the one
        /// line directly after it are treated as part of the generated block.
        /// </summary>
        private static void GetUserFormulasAtTheBottom(FormulaDatabase.Formulas formulas, List<HPHVFormula> lstUserFormulas, ref int nIndexOffset)
        {
            if (formulas == null)
                return;
            if (formulas.Count < 3)
                return;
            nIndexOffset = -1;
            for (int i = 1; i <= formulas.Count; i++)
            {
                if (formulas[i]?.Expression == END_REGION_SWITCHGEAR_FORMULAS)
                {
                    //We found the switch gear end formulas.
                    nIndexOffset = i + 1;
                    break;
                }
            }
            if (nIndexOffset < 0)
            {
                //The formulas are inside the user formulas at the top
                return;
            }
            // nIndexOffset is the row after the marker, so collection starts two rows past it. The
            // upper bound of Count + 1 reflects the sheet's 1-based indexing.
            for (int i = nIndexOffset + 1; i < formulas.Count + 1; i++)
            {
                lstUserFormulas.Add(new HPHVFormula(formulas[i].Name,formulas[i].Expression,formulas[i].Units));
            }
        }

        private static void ChangeFormula(List<HPHVFormula> lstFormulas, string originalName, string expression)
        {
            if (lstFormulas == null)
                return;

            foreach (HPHVFormula f in lstFormulas)
            {
                if (string.Equals(f.Name, originalName))
                {
                    f.Expression = expression;
                    return;
                }
            }
        }

        internal static void RemoveFormula(List<HPHVFormula> lstFormulas, string originalName)
        {
            if (lstFormulas == null)
                return;

            HPHVFormula formula = null;
            foreach (HPHVFormula f in lstFormulas)
            {
                if (string.Equals(f.Name, originalName))
                {
                    formula = f;
                    break;
                }
            }

            if (formula == null)
                return;

            lstFormulas.Remove(formula);
        }

        /// <summary>
        /// Returns the larger value, or whichever one is set, or null when neither has a value.
        /// </summary>
        internal static double? GetMax(double? value1, double? value2)
        {
            if (!value1.HasValue && !value2.HasValue)
                return null;
            //At least one has a value
            if (!value1.HasValue)
                return value2;
            if (!value2.HasValue)
                return value1;
            //Both has value
            return Math.Max(value1.Value, value2.Value);
        }

    }
}
