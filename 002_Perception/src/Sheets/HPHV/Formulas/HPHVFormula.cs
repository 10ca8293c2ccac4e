/*
 * Holds one formula row as a name, an expression and units, the form in which FormulaHelper
 * gathers generated and user formulas, renames duplicates and copies them into the formula
 * database. Every constructor funnels into Init, so parts that are not passed start as empty
 * strings, and the setters are internal so only this assembly can rename or rewrite a row. The
 * static helpers look rows up by exact, case-sensitive name and act on the first match only.
 */
using System.Collections.Generic;

namespace Perception.Sheets.HPHV.Formulas
{
    internal class HPHVFormula
    {
        string _strName = string.Empty;
        string _strExpression = string.Empty;
        string _strUnits = string.Empty;

        internal HPHVFormula(string expression)
        {
            Init(string.Empty, expression, string.Empty);
        }
        internal HPHVFormula(string name, string expression)
        {
            Init(name, expression, string.Empty);
        }
        internal HPHVFormula(string name, string expression, string units)
        {
            Init(name, expression, units);
        }
        /// <summary>
        /// Stores the values as given, with no trimming or null check; a null stored here later
        /// reaches the Trim calls in AddFormulasFromList, which end in its catch and fail the whole
        /// add.
        /// </summary>
        void Init(string name, string expression, string units)
        {
            _strName = name;
            _strExpression = expression;
            _strUnits = units;
        }

        #region public properties

        public string Name
        {
            get { return _strName; }
            internal set
            {
                _strName = value;
            }
        }
        public string Expression
        {
            get { return _strExpression; }
            internal set
            {
                _strExpression = value;
            }
        }
        public string Units
        {
            get { return _strUnits; }
            internal set { _strUnits = value; }
        }

        #endregion//public properties

        /// <summary>
        /// Only the first row whose name matches is changed; when none matches, the list is left as
        /// it is.
        /// </summary>
        static private void ChangeFormula(List<HPHVFormula> lstFormulas, string originalName, string expression)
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

        static private void ChangeFormula(List<HPHVFormula> lstFormulas, string originalName, string expression, string units)
        {
            if (lstFormulas == null)
                return;

            foreach (HPHVFormula f in lstFormulas)
            {
                if (string.Equals(f.Name, originalName))
                {
                    f.Expression = expression;
                    f.Units = units;
                    return;
                }
            }
        }

        /// <summary>
        /// Searches first and removes afterwards, because removing inside the foreach would
        /// invalidate its enumerator; only the first matching row is removed.
        /// </summary>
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


        #region private methods

        internal static string GetDataSourceName(Perception.ISourceNamesProvider channel)
        {
            if (channel == null)
                return string.Empty;

            return channel.DataSourceName;
        }

        #endregion
    }
}
