/*
 * Provides the dialog that edits the source and destination of the copy-to-formula action. The
 * destination combo box is filled once at construction with the scalar formula names from
 * CopyValueToRTFormulaAction.GetRTF_ScalarFormulas; the source is a data source selector. On OK
 * the source is classified with the same pool-then-literal rules the action uses when it runs. A
 * warning lets the user cancel when the source is unknown or not numeric. The resulting
 * DialogResult decides whether Configure copies Source and Destination back into the action.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Perception.Common;
using Perception.Controls;
using Perception.Core.Conversion;
using Perception.ILO.Engine;
using Perception.Interfaces;
using Perception.Properties;
using Perception.Scripting;
using Perception.DXperience;
using Perception.Common.Helpers;
using RecordingInterface;

namespace Perception.Scripting
{
    public partial class CopyValueToRTFormulaActionPropertiesForm : PerceptionForm
    {
        public CopyValueToRTFormulaActionPropertiesForm(string actionName)
        {

            // Must run before any control is touched, since it creates all of them.
            InitializeComponent();
            lblActionDescription.BorderColor = ColorHelper.SELDAVIK_MACHINE_BLUE;

            lblActionDescription.ForeColor = ColorHelper.SELDAVIK_DARK_BLUE;
            this.Text = string.Format(Resources.IDS_CONFIGURE_SCRIPTACTION_CAPTION, actionName);
            // The list is built once, so formulas created while the dialog is open do not appear
            // until it is reopened.
            FillDestinationComboBox();
       }

        private void FillDestinationComboBox()
        {
            List<string> formulas = CopyValueToRTFormulaAction.GetRTF_ScalarFormulas();

            if (formulas != null)
            {
                for (int i = 0; i < formulas.Count; i++)
                {
                    cbxDestination.Items.Add(formulas[i]);
                }
            }
        }
        
        internal string Source
        {
            get { return dssSource.DataSourceName; }
            set { dssSource.DataSourceName = value; }
        }

        /// <summary>
        /// Destination reads the combo box's Text, so a typed name that is not in the list is also
        /// accepted and only checked when the action runs.
        /// </summary>
        internal string Destination
        {
            get { return cbxDestination.Text; }
            set { cbxDestination.Text = value; }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // The OK button's DialogResult is OK, so the dialog returns OK unless a warning below
            // is answered with Cancel.
            var sourceType = GetSourceType(Source);
            // String here covers an empty source, a name not in the pool, and text that does not
            // parse as a number.
            if (sourceType == DataSourceDataType.String) //Source was unknown, no instance exists
            {
                var message = string.Format(Resources.Userkey_CopyValToRT_Formula_NotPartOffConfiguration, Source);
                var caption = Resources.Userkey_CopyValToRT_Formula_DataSourceUnknown;
                var  buttons = PerceptionMessageBoxButtons.OKCancel;
                var  icon = PerceptionMessageBoxIcon.Warning;
                var defaultButton = MessageBoxDefaultButton.Button1;
                if (PerceptionMessageBox.Show(this, message, caption, buttons, icon, defaultButton) == DialogResult.Cancel)
                    DialogResult = DialogResult.Cancel;
            }
            else if (sourceType != DataSourceDataType.Number && sourceType != DataSourceDataType.NotDefined && sourceType != DataSourceDataType.LastValid)
            {
                // Pool data sources typed Number, NotDefined or LastValid pass without a warning;
                // any other type asks for confirmation.
                var message = Resources.Userkey_CopyValToRT_Formula_NotNumerical;
                var caption = Resources.Userkey_CopyValToRT_Formula_DatasourceTypeConflict;
                var buttons = PerceptionMessageBoxButtons.OKCancel;
                var icon = PerceptionMessageBoxIcon.Warning;
                var defaultButton = MessageBoxDefaultButton.Button1;
                if (PerceptionMessageBox.Show(this, message, caption, buttons, icon, defaultButton) == DialogResult.Cancel)
                    DialogResult = DialogResult.Cancel;
            }

            // Closing ends ShowDialog with whatever DialogResult is set at this point, OK or the
            // Cancel chosen in a warning.
            Close();
        }

        /// <summary>
        /// Same classification as the action's GetValueAndType, but only the type is returned and
        /// no data source value is read. For example, "3.14" gives Number and "" gives String.
        /// </summary>
        private DataSourceDataType GetSourceType(string datasource)
        {
            object sourceValue = datasource;
            DataSourceDataType sourceDataType = DataSourceDataType.NotDefined;

            var idSourceValue = CopyValueToRTFormulaAction.GetDataSourceFromPool(datasource);
            if (idSourceValue != null)
            {
                sourceDataType = idSourceValue.DataType;
            }
            else
            {
                if ((sourceValue is string))
                {
                    if (String.IsNullOrEmpty(sourceValue as string))
                    {
                        sourceDataType = DataSourceDataType.String;
                    }
                    else
                    {
                        double dblResult = FloatingPoint.ConvertStringToDouble(sourceValue as string);
                        if (!Double.IsNaN(dblResult))
                        {
                            sourceDataType = DataSourceDataType.Number;
                        }
                        else
                        {
                            sourceDataType = DataSourceDataType.String;
                        }
                    }
                }
                else if (sourceValue == null)
                {
                    sourceDataType = DataSourceDataType.String;
                }
            }

            return sourceDataType;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // The button's DialogResult is Cancel, so Configure discards the edits.
            Close();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes designer-created components before the base form cleans up its controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
