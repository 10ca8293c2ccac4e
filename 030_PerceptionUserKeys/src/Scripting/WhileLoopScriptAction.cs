#region Using-Directives

using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using PercLib32 = Perception.Win32.percLib32;
using Perception.Interfaces;
#endregion

namespace Perception.UserKeys.Scripting
{
	/// <summary>
	/// Stored through GetObjectData and the serialization constructor. The field name constants are
	/// the keys in saved data, so renaming one drops that setting when older scripts load.
	/// </summary>
	[Serializable()]
	internal class WhileLoopScriptAction : IScriptAction, ISerializable, IScriptActionInfo, IConfigurable
	{
        private const string FIELDNAME_DATASOURCE_NAME   = "DataSourceName";
        private const string FIELDNAME_COMPARATOR        = "Comparator";
        private const string FIELDNAME_COMPARE_VALUE     = "CompareValue";
        private const string FIELDNAME_TRUE_MACRO_NAME   = "TrueMacroName";
        private const string FIELDNAME_MAX_LOOPS         = "MaxLoops";

		private ComparisionOperator m_Comparision;

        private string m_strDatasourceName = string.Empty;
        private string m_strCompareValue   = string.Empty;
        private string m_strTrueMacroName  = string.Empty;

        private int m_nMaxLoops = 1000;

        /// <summary>
        /// c'tor: Initializes a new instance of the WhileLoopScriptAction class.
        /// </summary>
		public WhileLoopScriptAction()
		{
			m_strDatasourceName = string.Empty;
			m_Comparision = ComparisionOperator.Equals;
			m_strCompareValue = string.Empty;
            m_strTrueMacroName = string.Empty;
            m_nMaxLoops = 1000;
		}


        // very important: used when macros are stored
        /// <summary>
        /// c'tor: Initializes a new instance of the WhileLoopScriptAction class.
        /// </summary>
        /// <param name="info"> SerializationInfo </param>
        /// <param name="context"> StreamingContext </param>
        public WhileLoopScriptAction(SerializationInfo info, StreamingContext context)
		{
            m_strDatasourceName = Tools.GetValue<string>(info, FIELDNAME_DATASOURCE_NAME, string.Empty);
           
            // The comparator is stored as its integer value, and a missing key gives 0.
            int nTempValue = Tools.GetValue<int>(info, FIELDNAME_COMPARATOR, 0);
            m_Comparision = (ComparisionOperator) nTempValue;

            m_strCompareValue = Tools.GetValue<string>(info, FIELDNAME_COMPARE_VALUE, string.Empty);
            m_strTrueMacroName = Tools.GetValue<string>(info, FIELDNAME_TRUE_MACRO_NAME, string.Empty);
            // m_nMaxLoops already holds 1000 from its initializer at this point, so saved data
            // without this key gets 1000.
            m_nMaxLoops = Tools.GetValue<int>(info, FIELDNAME_MAX_LOOPS, m_nMaxLoops);
		}

        #region IScriptAction Members

        /// <summary>
        /// Runs the action using the specified script context.
        /// </summary>
        /// <param name="context">Script context.</param>
        /// <returns>Indicates whether the script should continue onto the next action.</returns>
        public ScriptActionResult RunAction(IScriptContext context)
        {
            string strError = String.Empty;

            // Any configuration failure stops the enclosing script, unless the context's
            // NotifyUser returns another result.
            if (!ExecuteAction(context, out strError))
            {
                return HandleError(context, strError, ScriptActionResult.Stop);
            }
            return ScriptActionResult.Success;
        }

        /// <summary>
        /// Handle an error condition as defined by the passed in result.
        /// </summary>
        /// <param name="message">Message to display</param>
        /// <param name="actionResult">Result to return</param>
        /// <returns>Final result, which by default is the same as the supplied actionResult</returns>
        private ScriptActionResult HandleError(IScriptContext context, string message, ScriptActionResult actionResult)
        {
            //if a context was passed in, check if it want to handle the message itself.
            if (context != null)
            {
                // The return value of the context becomes the final result.
                actionResult = context.NotifyUser(this, message, actionResult);
            }
            // otherwise the message needs to be logged here.
            else
                PercLib32.PERC_ASSERT(false, message, PercLib32.PercSeverity.PERC_SEVERITY_ERROR);

            return actionResult;
        }


        private bool ExecuteAction(IScriptContext context, out string cError)
        {
            int nLoopCounter = 0;
            IScript pTrueMacro = null;

            // Script muss vorhanden und ausgeführt werden
            if(String.IsNullOrEmpty(m_strTrueMacroName) || m_strTrueMacroName == Properties.Resources.NO_MACRO_USED )
            {
                pTrueMacro = null;
                cError = Properties.Resources.IDS_ACTION_WHILE_NO_MAKRO1;
                return false;
            }

            pTrueMacro = MacroHelper.GetScriptAction(m_strTrueMacroName);
            if (pTrueMacro == null)
            {
                cError = String.Format(Properties.Resources.IDS_ACTION_WHILE_NO_MAKRO2, m_strTrueMacroName);
                return false;
            }

            if(String.IsNullOrEmpty(m_strDatasourceName))
            {
                cError = Properties.Resources.IDS_ACTION_WHILE_NO_DS;
                return false;
            }

            // The condition is checked first and short-circuits, so the counter only advances
            // while the condition holds; the macro runs at most MaxLoops times. The macro's result
            // is not checked, so the loop ends only when the condition fails or the limit is reached.
            while( EvaluationIsTrue() && nLoopCounter++ < m_nMaxLoops )
            {
                pTrueMacro.RunAction(context);
            }

            cError = "";
            return true;
        }

        /// <summary>
        /// The condition is re-read on every pass, so the macro must change the data source for the
        /// loop to end before the limit.
        /// </summary>
        private bool EvaluationIsTrue()
        {
           return ConditionEvaluator.GetEvaluationResult(m_strDatasourceName, m_Comparision, m_strCompareValue);
        }

        /// <summary>
        /// Puts the saved data for the class/action into the passed in info block
        /// </summary>
        /// <param name="info"> SerializationInfo </param>
        /// <param name="context"> StreamingContext </param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(FIELDNAME_DATASOURCE_NAME,    m_strDatasourceName);
            info.AddValue(FIELDNAME_COMPARATOR,         (int)m_Comparision);
            info.AddValue(FIELDNAME_COMPARE_VALUE,      m_strCompareValue);
            info.AddValue(FIELDNAME_TRUE_MACRO_NAME,    m_strTrueMacroName);
            info.AddValue(FIELDNAME_MAX_LOOPS, m_nMaxLoops);
        }
     #endregion IScriptAction Members

        #region IScriptActionInfo members

        /// <summary>
        /// Gets the text to display for the action.
        /// </summary>
        public string Text
        {
            get { return Properties.Resources.IDS_ACTION_WHILE_TEXT; }
        }

        /// <summary>
        /// Gets the category for the action.
        /// </summary>
        public string Category
        {
            get { return Properties.Resources.IDS_ACTION_CONDITIONAL_CATAGORY; }
        }

        /// <summary>
        /// Gets the help text for the action.
        /// </summary>
        public string HelpText
        {
            get
            {
                // This text is built from the current settings each time, so it follows changes
                // made in Configure.
                return "While ( " + m_strDatasourceName + "  " + m_Comparision.ToString() + "  " + m_strCompareValue + ") Do " + m_strTrueMacroName;
            }
        }

        /// <summary>
        /// Gets the image for the action.
        /// </summary>
        public Image Image
        {
            get { return Properties.Resources.While_icon_32x32; }
        }

        #endregion IScriptActionInfo members

        #region IConfigurable

        /// <summary>
        /// Show the configuration dialog for the control.
        /// </summary>
        /// <param name="owner">Owner of the configuration dialog. Can be null.</param>
        /// <returns>Returns DialogResult.OK if the user changed or approved any settings,
        /// otherwise returns DialogResult.Cancel</returns>
        public DialogResult Configure(IWin32Window owner)
        {
            using (WhileLoopConfigurationDialog dialog = new WhileLoopConfigurationDialog(Text))
            {
                dialog.DatasourceName   = m_strDatasourceName;
                dialog.Comparision      = m_Comparision;
                dialog.StrCompareValue  = m_strCompareValue;
                // An unknown macro name leaves the dialog's first macro selected, and that macro
                // is saved on OK.
                dialog.SelectedMacro    = m_strTrueMacroName;
                // This throws if the stored limit lies outside the dialog's range of 1 to
                // 100000000.
                dialog.MaxLoops         = m_nMaxLoops;

                if (dialog.ShowDialog(owner) == DialogResult.OK)
                {
                    m_strDatasourceName         = dialog.DatasourceName;
                    m_Comparision               = dialog.Comparision;
                    m_strCompareValue           = dialog.StrCompareValue;
                    m_strTrueMacroName          = dialog.SelectedMacro;
                    m_nMaxLoops                 = dialog.MaxLoops;
                }
            }

            return DialogResult.OK;
        }

        #endregion IConfigurable
	}
}
