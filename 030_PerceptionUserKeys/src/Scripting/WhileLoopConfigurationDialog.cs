/*
 * Modal form that edits a while-loop script action: a left-hand data source, a comparison
 * operator, a right-hand value, the macro to repeat, and a loop limit. The constructor fills the
 * operator and macro lists and selects their first entries. Callers such as
 * WhileLoopScriptAction.Configure then set the properties and read them back after OK. Each
 * property reads and writes one control directly.
 */
#region Using-Directives

using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Perception.Interfaces;
using Perception.DXperience;
#endregion

namespace Perception.UserKeys.Scripting
{
    internal partial class WhileLoopConfigurationDialog : PerceptionForm
    {
        public string DatasourceName
        {
            get { return dsSelector.DataSourceName; }
            set { dsSelector.DataSourceName = value; }
        }

        public int MaxLoops
        {
            get { return (int)nupMaxLoops.Value; }
            // The designer limits the control to 1..100000000, and NumericUpDown throws for values
            // outside that range.
            set { nupMaxLoops.Value = value; }
        }

        public ComparisionOperator Comparision
        {
            // The operator is the list position, so the list filled in the constructor must follow
            // the enum's numeric order.
            get { return (ComparisionOperator)cbxComparision.SelectedIndex; }
            set { cbxComparision.SelectedIndex = (int)value; }
        }


        public string StrCompareValue
        {
            get { return dsSelectorRightHand.DataSourceName;  }
            set { dsSelectorRightHand.DataSourceName = value; }
        }

        string CONST_SEPARATOR = " - ";

        private void GetUserKeyNameAndGroupName(ComboBox cbx, out string UserKeyName, out string UserkeyGroupName)
        {
            UserKeyName = string.Empty;
            UserkeyGroupName = string.Empty;

            string strSource = cbx.Text;

            if (string.IsNullOrEmpty(strSource))
            {
                return;
            }
            // Splits at the last separator: "Key - A - Grp" gives name "Key - A" and group "Grp".
            // A separator at index 0, or no separator, leaves the whole text as the name.
            int nTempLen = strSource.LastIndexOf(CONST_SEPARATOR);
            if (nTempLen > 0)
            {
                UserKeyName = strSource.Substring(0, nTempLen);
                UserkeyGroupName = strSource.Substring(nTempLen + CONST_SEPARATOR.Length);
                return;
            }
            else
            {
                UserKeyName = strSource;
                UserkeyGroupName = "";
            }
        }

        List<IUserKey> m_UserKeys = new List<IUserKey>();

        public WhileLoopConfigurationDialog(string actionName)
        {
            InitializeComponent();

            // Must run after InitializeComponent, which creates the combo boxes.
            ConditionEvaluator.FillComboBoxWithComparisionOperators(cbxComparision);

            // Fill list of possible macros with available macros
            List<string> Macros = new List<string>();
            MacroHelper.FillListWithAvailableMacros(Macros);
            cbxMacros.Items.Clear();
            for (int i = 0; i < Macros.Count; i++)
            {
                cbxMacros.Items.Add(Macros[i]);
            }
            // Requires at least one macro entry, because index 0 on an empty list throws.
            cbxMacros.SelectedIndex = 0;

            Text = String.Format(Properties.Resources.IDS_CONFIGURE_SCRIPTACTION_CAPTION, actionName);

            cbxComparision.SelectedIndex = 0;
        }

        public string SelectedMacro
        {
            get
            {
                if (cbxMacros.SelectedItem == null)
                {
                    return string.Empty;
                }
                return (cbxMacros.SelectedItem.ToString());
            }
            set
            {
                for (int i = 0; i < cbxMacros.Items.Count; i++)
                {
                    // The match is exact and case-sensitive. An unknown name keeps the first entry
                    // selected, and OK then stores that entry.
                    if (cbxMacros.Items[i].ToString() == value)
                    {
                        cbxMacros.SelectedIndex = i;
                        return;
                    }
                }
            }
        }
    }
}
