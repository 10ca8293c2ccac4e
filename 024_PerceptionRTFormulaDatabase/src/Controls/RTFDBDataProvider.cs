/*
 * Serves auto-completion data to an editor through IDataProvider. It returns candidate names that
 * start with the typed text, decides whether a name is an exact match, declares three trigger
 * characters and builds a signature-and-description text for a function. The PrefixInfo passed in
 * selects one of two pools. When its Info is the Functions completion type, the pool is the
 * function registry RTFunctionInfos.Instance. Otherwise it is the main frame's sources plus the
 * formulas given at construction. Both of these are captured in the constructor and dropped by
 * Dispose.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Perception.RTFormulaDatabase.Functions;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.StandardFunctions;
using Perception.Interfaces.RTFormulas;
using Perception.Common;

namespace Perception.RTFormulaDatabase.Controls
{
    public class RTFDBDataProvider : IDataProvider, IDisposable
    {
        // Parameter
        CtrlMainFrame m_Mainframe;
        /// <summary>
        /// Formulas searched by IsValueExact; when null, that search is skipped.
        /// </summary>
        RTFormulas m_Formulas;

        // Dynamic
        RTFSources m_Sources;


        public RTFDBDataProvider(CtrlMainFrame mainframe, RTFormulas formulas)
        {
            m_Mainframe = mainframe;
            // The sources are read once here. A null main frame leaves m_Sources null, so GetData
            // returns an empty list and IsValueExact skips the source check.
            m_Sources = m_Mainframe?.RTFSources;
            m_Formulas = formulas;
        }

        internal IRTFunctionInfo GetFunction(string strName)
        {
            // Callers treat a null result as "no function with this name".
            return RTFunctionInfos.Instance[strName];
        }

        /// <summary>
        /// Searches only the sources, never the function registry, and always returns a non-null
        /// list.
        /// </summary>
        private List<string> GetData(string strQuery)
        {
            var retVal = new List<string>();
            if (m_Sources != null)
            {
                // The trailing "*" is appended so that the lookup asks for names that begin with
                // the typed text. Instrument channels and formulas are the types combined into the
                // request.
                m_Sources.GetNames(strQuery + "*",
                                   RTFSourceType.InstrumentChannel |
                                   RTFSourceType.Formula |
                                   RTFSourceType.Formula,
                                   out var sources);

                // A null out list counts as no matches.
                if (sources != null)
                    retVal.AddRange(sources);
            }

            return retVal;
        }

        string GetParamType(RTFunctionInputParameterType parameterType)
        {
            return InputParameterHelper.ConvertToString(parameterType);
        }
        #region ==> Interface IDataProvider
        List<string> IDataProvider.GetValuesStartingWith(string strQuery)
        {
            return GetData(strQuery);
        }

        /// <summary>
        /// Only the Functions completion type searches the registry; a null Info and every other
        /// type fall back to the source search.
        /// </summary>
        List<string> IDataProvider.GetValuesStartingWith(string strQuery, PrefixInfo Info)
        {
            List<string> retVal = new List<string>();

            if (Info.Info != null && (AutoCompletionType)Info.Info == AutoCompletionType.Functions)
            {
                // The typed text is escaped, so characters such as "." or "(" match literally.
                // The pattern is anchored, so "and" matches only function names that start with it.
                Regex rex = new Regex("^" + Regex.Escape(strQuery ?? string.Empty), RegexOptions.IgnoreCase);
                // Example: typing "eq" matches "Equal" but not "GreaterEqualThan", because the
                // pattern is anchored. Results keep the registry's enumeration order.
                foreach (var fcn in RTFunctionInfos.Instance)
                {
                    if (rex.IsMatch(fcn.Name))
                        retVal.Add(fcn.Name);
                }
            }
            else
                retVal = ((IDataProvider)this).GetValuesStartingWith(strQuery);

            return retVal;
        }

        /// <summary>
        /// Sources are checked first, then formulas under their qualified name.
        /// </summary>
        bool IDataProvider.IsValueExact(string strName)
        {
            //First check sources
            if (m_Sources != null)
            {
                if (m_Sources.EntryExists(strName))
                    return true;
            }

            //Then check formulas
            if (m_Formulas != null)
            {
                foreach (RTFormula rtf in m_Formulas)
                {
                    // Null formulas and formulas without a name are skipped.
                    if (rtf?.Name != null)
                    {
                        // string.Compare here is case-sensitive. A formula "Speed" matches
                        // "Active.RTFormulas.Speed" but not "Speed" or "active.rtformulas.speed".
                        if (string.Compare(string.Format("{0}.{1}", "Active.RTFormulas", rtf.Name), strName) == 0)
                            return true;
                    }
                }
            }

            return false;
        }

        bool IDataProvider.IsValueExact(string strName, PrefixInfo Info)
        {
            // In function mode, a name is exact only if the registry knows it.
            if (Info.Info != null && (AutoCompletionType)Info.Info == AutoCompletionType.Functions)
                return GetFunction(strName) != null;

            return ((IDataProvider)this).IsValueExact(strName);
        }

        List<PrefixInfo> IDataProvider.GetPrefixes()
        {
            // Each entry carries a completion type as its Info, which the methods above read back.
            // Only Functions is handled specially; the other two take the source paths.
            return new List<PrefixInfo>
            {
                new PrefixInfo('@', '(', (int)AutoCompletionType.Functions),
                new PrefixInfo('(', '(', (int)AutoCompletionType.NameWithFunctions),
                new PrefixInfo(';', '(', (int)AutoCompletionType.NextParameter)
            };
        }

        string IDataProvider.GetDescription(string strName, PrefixInfo Info)
        {
            // The lookup uses the name alone, whatever Info holds; an unknown name gives null.
            IRTFunctionInfo function = GetFunction(strName);
            string ret = null;
            if (function != null)
            {
                ret = function.Name + "(";
                // The loop runs over ParameterDescriptions.Length and indexes ParameterTypes and
                // ParameterNames with the same i, so those arrays must be at least as long.
                for (int i = 0; i < function.ParameterDescriptions.Length; i++)
                {
                    if (i != 0)
                        ret += "; ";

                    // Every parameter from MinimumParameterCount on opens one more nested bracket.
                    if (i >= function.MinimumParameterCount)
                        ret += "[ ";

                    string strType = GetParamType(function.ParameterTypes[i]);

                    ret += function.ParameterNames[i] + ": " + strType;
                }

                // Closes one bracket per optional parameter. Example: four parameters with a
                // minimum of 3 give "F(a: t; b: t; c: t; [ d: t ])".
                for (int i = 0; i < function.ParameterDescriptions.Length; i++)
                {
                    if (i >= function.MinimumParameterCount)
                        ret += " ]";
                }

                // A separator line follows, and each ". " in the description starts a new line.
                ret += ")\r\n--------------\r\n" + function.Description.Replace(". ", ".\r\n");
            }
            return ret;
        }
        #endregion <== Interface IDataProvider

        #region IDisposable Support
        /// <summary>
        /// Guards against running the cleanup twice.
        /// </summary>
        private bool disposedValue = false;
        /// <summary>
        /// Only drops references. Afterwards, source and formula queries return empty results or
        /// false, while function lookups still work.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    m_Sources = null;
                    m_Mainframe = null;
                    m_Formulas = null;
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// Explicitly implemented, so callers must dispose through an IDisposable reference, for
        /// example with a using statement.
        /// </summary>
        void IDisposable.Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion IDisposable Support
    }
}
