/*
 * Implements a script action that reads a number and writes it as the scalar value of a named
 * real-time formula. The number comes from a named data source in the pool or, if no such entry
 * exists, from the source text parsed as a number. When the script runs, RunAction calls
 * ExecuteAction. ExecuteAction resolves the source through GetValueAndType and
 * GetDataSourceFromPool and rejects anything that is not a non-NaN number. It then calls
 * UpdateValue, which looks for the formula across the mainframes. The per-instance state is just
 * the _source and _destination strings, which are saved through ISerializable and edited in the
 * dialog opened by Configure; failures go to the user or to an assertion through HandleError.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Perception.Interfaces;
using Perception.Win32;
using Perception.XmlTools;
using Perception.Core.Conversion;
using DataSrcManager;
using RecordingInterface;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase;
using Perception.Properties;
using Perception.Common;
using Perception.NavigatorTrees;

namespace Perception.Scripting
{
    /// <summary>
    /// Action that writes a given data source (source) value to the Scalar Formula (destination) output of the Algorithm Library.
    /// </summary>
    public class CopyValueToRTFormulaAction : IScriptAction, ISerializable, IScriptActionInfo, IConfigurableEx, IConfigurable
    {
        #region Serialization Fields
        /// <summary>
        /// Keys under which the two strings are stored. GetObjectData and the deserializing
        /// constructor must use the same names, or saved actions load with empty fields.
        /// </summary>
        private const string Field_Source = "Source";
        private const string Field_Destination = "Destination";
        #endregion Serialization Fields

        /// <summary>
        /// Created on first use by the DataManager property and then shared by every instance of
        /// this action.
        /// </summary>
        private static DataManager s_DataManager = null;

        /// <summary>
        /// Formula name, looked up by indexing each mainframe's formula collection in UpdateValue.
        /// </summary>
        private string _destination = string.Empty;
        /// <summary>
        /// Either a pool data source name or a number written as text; GetValueAndType tries the
        /// pool first.
        /// </summary>
        private string _source = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="CopyValueToRTFormulaAction"/> class.
        /// </summary>
        public CopyValueToRTFormulaAction()
        {
            _source = string.Empty;
            _destination = string.Empty;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CopyValueToRTFormulaAction"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        internal CopyValueToRTFormulaAction(SerializationInfo info, StreamingContext context)
        {
            // Missing entries fall back to string.Empty, which ExecuteAction reports as an
            // unconfigured action instead of failing during load.
            _source = info.GetValue<string>(Field_Source, string.Empty);
            _destination = info.GetValue<string>(Field_Destination, string.Empty);
        }

        ScriptActionResult IScriptAction.RunAction(IScriptContext context)
        {
            string cError;
            // On failure HandleError proposes Cancel, but a context may return a different result
            // after notifying the user.
            if (!ExecuteAction(context.OwnerWindow, out cError))
                return HandleError(context, cError, ScriptActionResult.Cancel);
            return ScriptActionResult.Success;
        }

        /// <summary>
        /// Executes the action.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="cError">The error string.</param>
        /// <returns></returns>
        private bool ExecuteAction(IWin32Window owner, out string cError)
        {
            // The empty checks run first, so an unconfigured action does no pool lookup and no
            // formula search.
            if (string.IsNullOrEmpty(_source))
            {
                cError = Resources.Userkey_CopyValToRT_Formula_Err_1;
                return false;
            }
            if (string.IsNullOrEmpty(_destination))
            {
                cError = Resources.Userkey_CopyValToRT_Formula_Err_2;
                return false;
            }

            object value = _source;
            DataSourceDataType valueDataType;

            // For example, a source "2.5" that is not a pool name comes back as the double 2.5
            // with type Number. A source "abc" comes back as an empty string with type String.
            value = GetValueAndType(_source, out valueDataType);

            if (value == null)
            {
                cError = string.Format(Resources.Userkey_CopyValToRT_Formula_Err_3, _source);
                return false;
            }
            // Unknown names and unparseable text arrive here typed String and get the same message
            // as a null value.
            if (valueDataType != DataSourceDataType.Number)
            {
                cError = string.Format(Resources.Userkey_CopyValToRT_Formula_Err_3, _source);
                return false;
            }

            // The cast unboxes, so a data source that reports Number must hold a boxed double at
            // this point.
            double dValue = (double)value;
            // NaN is treated the same as a missing or non-numeric source.
            if (double.IsNaN(dValue))
            {
                cError = string.Format(Resources.Userkey_CopyValToRT_Formula_Err_3, _source);
                return false;
            }
            // Fails when no mainframe currently has a formula with the configured name.
            if (!UpdateValue(_destination, dValue))
            {
                cError = string.Format(Resources.Userkey_CopyValToRT_Formula_Err_4, _destination);
                return false;
            }

            cError = string.Empty;
            return true;
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(Field_Source, _source);
            info.AddValue(Field_Destination, _destination);
        }

        Image IScriptActionInfo.Image { get { return Resources.userkey_CopyValueToRT_Formula_32x32; } }
        string IScriptActionInfo.Text { get { return Resources.Userkey_CopyValToRT_Formula_Text; } } 

        string IScriptActionInfo.HelpText
        {
            get
            {
                // The generic help is shown until both names are set. After that the text is
                // formatted with the source as the first argument and the destination as the
                // second.
                if (String.IsNullOrEmpty(_destination) || String.IsNullOrEmpty(_source))
                {
                    return Resources.Userkey_CopyValToRT_Formula_Help1;
                }
                else
                {
                    return String.Format(Resources.Userkey_CopyValToRT_Formula_Help2, _source, _destination);
                }
            }
        }
        string IScriptActionInfo.Category { get { return Resources.Userkey_CopyValToRT_Formula_Category; } }

        /// <summary>
        /// The conditional datasource value and type.
        /// </summary>
        private static object GetValueAndType(string ConditionalDataSource, out DataSourceDataType conditionalValDataType)
        {
            // The input starts out treated as literal text, but a pool entry of the same name
            // takes precedence. So a data source whose name looks like a number is read from the
            // pool.
            object conditionalValue = ConditionalDataSource;
            conditionalValDataType = DataSourceDataType.NotDefined;
            IDataSrc idConditionalValue = GetDataSourceFromPool(ConditionalDataSource);
            if (idConditionalValue != null)
            {
                conditionalValue = idConditionalValue.Value;
                conditionalValDataType = idConditionalValue.DataType;
            }
            else
            {
                if ((conditionalValue is string))
                {
                    // An empty string stays an empty value, typed String.
                    if (String.IsNullOrEmpty(conditionalValue as string))
                    {
                        conditionalValDataType = DataSourceDataType.String;
                    }
                    else
                    {
                        // A NaN result is taken as a failed parse. The text is then replaced by an
                        // empty string typed String, so callers never receive the unparsed text
                        // back.
                        double dblResult = FloatingPoint.ConvertStringToDouble(conditionalValue as string);
                        if (!Double.IsNaN(dblResult))
                        {
                            conditionalValue = dblResult;
                            conditionalValDataType = DataSourceDataType.Number;
                        }
                        else
                        {
                            conditionalValDataType = DataSourceDataType.String;
                            conditionalValue = String.Empty;
                        }
                    }
                }
                else if (conditionalValue == null)
                {
                    // A null name yields a null value typed String.
                    conditionalValDataType = DataSourceDataType.String;
                }
            }

            return conditionalValue;
        }

        /// <summary>
        /// With a context, the user is notified and the context's answer replaces the proposed
        /// result. Without one, an error-severity assertion is raised and the proposed result is
        /// returned unchanged.
        /// </summary>
        private ScriptActionResult HandleError(IScriptContext context, string message, ScriptActionResult actionResult)
        {
            if (context != null)
            {
                actionResult = context.NotifyUser(this, message, actionResult);
            }
            else
            {
                percLib32.PERC_ASSERT(false, message, percLib32.PercSeverity.PERC_SEVERITY_ERROR);
            }

            return actionResult;
        }

        /// <summary>
        /// Gets the data manager.
        /// </summary>
        /// <value>The data manager.</value>
        private static DataManager DataManager
        {
            get
            {
                // Lazy creation: the first caller of GetDataSourceFromPool creates the
                // DataManagerClass instance used from then on.
                if (s_DataManager == null)
                    s_DataManager = new DataManagerClass();

                return s_DataManager;
            }
        }

        #region Algorithm Library functionality

        /// <summary>
        /// Update a given Formula with the value
        /// </summary>
        /// <param name="formula_name">Name of the RT Formula output signal.</param>
        /// <param name="value">The value.</param>
        /// <returns>False if the output could not be found or the value could not be updated</returns>
        internal bool UpdateValue(string formula_name, double value)
        {
            // Mainframes are searched in the order GetMainframes returns them, and the search
            // stops at the first collection holding a formula with this name. With two mainframes
            // where only the second has the formula, the loop passes the first and writes to the
            // second.
            RTFormulas RTFormulas = null;
            RTFormula formula = null;

            RTFormulasManager FormulaManager = RTFormulasManager.Instance;

            foreach (CtrlMainFrame mainFrame in FormulaManager.GetMainframes())
            {
                RTFormulas = FormulaManager.GetRTFormulasFromMainframe(mainFrame);
                if (RTFormulas != null)
                {
                    formula = RTFormulas[formula_name];
                    if (formula != null)
                        break;
                }
            }
            if (formula == null || RTFormulas == null)
                return false;

            // The formula's result type is not checked here; the dialog's destination list offers
            // only ConstantFloatingPointScalar formulas.
            formula.SetScalarValue(value);

            return true;
        }

        /// <summary>
        /// Gets the list of all RT Formulas that return a scalar.
        /// </summary>
        /// <returns></returns>
        internal static List<string> GetRTF_ScalarFormulas()
        {
            // Returns an empty list when there are no mainframes or none has formulas.
            List<string> formulas = new List<string>();
            RTFormulas RTFormulas = null;

            RTFormulasManager FormulaManager = RTFormulasManager.Instance;

            foreach (CtrlMainFrame mainFrame in FormulaManager.GetMainframes())
            {
                RTFormulas = FormulaManager.GetRTFormulasFromMainframe(mainFrame);
                if (RTFormulas != null)
                {
                    foreach (RTFormula formula in RTFormulas)
                    {
                        // Only named formulas with a constant floating-point scalar result are
                        // listed. Names are added in mainframe order and are not deduplicated
                        // across mainframes.
                        if (formula.ResultType == CtrlRTFormulaDBResultType.RTFormulaDBResultType_ConstantFloatingPointScalar &&
                            !String.IsNullOrEmpty(formula.Name))
                        {
                            formulas.Add(formula.Name);
                        }
                    }
                }
            }


            return formulas;
        }

        internal static IDataSrc GetDataSourceFromPool(string aDSName)
        {
            // Returns null when the pool has no entry of that name; both GetValueAndType and the
            // dialog then treat the text as a literal.
            if (DataManager.PoolEntries.EntryExists(aDSName))
                return DataManager.PoolEntries[aDSName].DataSource;

            return null;
        }
        #endregion Algorithm Library functionality

        #region IConfigurable Implementation
        DialogResult IConfigurableEx.Configure(IWin32Window owner, IConfigurableContext context)
        {
            return Configure(owner, context);
        }

        DialogResult IConfigurable.Configure(IWin32Window owner)
        {
            // The plain IConfigurable entry point passes a null context; both entry points open
            // the same dialog.
            return Configure(owner, null);
        }

        DialogResult Configure(IWin32Window owner, IConfigurableContext context)
        {
            // The fields are copied into the dialog before it is shown and written back only on
            // OK, so Cancel leaves the action unchanged. The using block disposes the dialog on
            // every path.
            using (CopyValueToRTFormulaActionPropertiesForm dialog = new CopyValueToRTFormulaActionPropertiesForm(((IScriptActionInfo)this).Text))
            {
                dialog.Source = _source;
                dialog.Destination = _destination;

                DialogResult result = dialog.ShowDialog(owner);
                if (result == DialogResult.OK)
                {
                    _source = dialog.Source;
                    _destination = dialog.Destination;
                }
                return result;
            }
        }
        #endregion
    }
}
