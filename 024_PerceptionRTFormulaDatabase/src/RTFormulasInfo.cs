/*
 * Holds two small containers used while loading: RTFormulasInfo wraps an existing formula
 * collection for linking, and RTFormulasSet holds one parsed group, a mainframe ID with its raw
 * text lines.
 */
using System.Collections.Generic;


namespace Perception.RTFormulaDatabase
{
    internal class RTFormulasInfo
    {
        private RTFormulas _rtFormulas = null;

        /// <summary>
        /// Parent name of the wrapped collection, or "==UNKNOWN==" when none was given.
        /// </summary>
        internal string Name
        {
            get
            {
                if (_rtFormulas != null)
                {
                    return _rtFormulas.Parent.Name;
                }
                return "==UNKNOWN==";
            }
        }

        internal  RTFormulas RtFormulas
        {
            get
            {
                return _rtFormulas;
            }
        }

        internal RTFormulasInfo(RTFormulas rtFormulas)
        {
            _rtFormulas = rtFormulas;
        }
    }

    public class RTFormulasSet
    {
        public string MainframeID
        {
            get
            {
                return _mainframe_id;
            }
        }

        /// <summary>
        /// Lines are stored as read: tab-separated and not yet applied to any formula.
        /// </summary>
        public List<string> FormulaLines
        {
            get
            {
                return _formulaLines;
            }
            set
            {
                _formulaLines = value;
            }
        }

        string _mainframe_id = "";
        List<string> _formulaLines = new List<string>();
      
        public RTFormulasSet(string mainframeID)
        {
            _mainframe_id = mainframeID;
        }
    }
}
