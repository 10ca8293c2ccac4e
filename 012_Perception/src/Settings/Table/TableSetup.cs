/*
 * Connects the table defaults page to the user settings: Apply copies the page's three values into
 * Settings.Default, and Default loads each setting's declared default into the page without
 * storing it. Both read m_UserControl directly, so CreateUserControl must have run before either.
 */
namespace Perception.Settings.Table
{
    using Perception.Components.Dialog.SetupForms;
    using Perception.Settings.Table.Controls;
    using System;
    using System.Configuration;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    internal class TableSetup : ISettingsControl
    {
        private Perception.Settings.Table.Controls.TableSetupControl m_UserControl;

        public bool Apply()
        {
            Perception.Properties.Settings.Default.UserTableDefaultRowCount = this.m_UserControl.Setting_RowCount;
            Perception.Properties.Settings.Default.UserTableDefaultColumnCount = this.m_UserControl.Setting_ColumnCount;
            // The heading enum is stored as its int value.
            Perception.Properties.Settings.Default.UserTableDefaultRowHeading = (int) this.m_UserControl.Setting_RowHeading;
            return true;
        }

        public void Default()
        {
            // DefaultValue is the default declared for the setting, not its current user value;
            // Convert.ChangeType turns it into the property's type, e.g. the text "10" becomes the
            // int 10 before the cast.
            SettingsProperty property = Perception.Properties.Settings.Default.Properties["UserTableDefaultRowCount"];
            // A setting missing from the collection is skipped, leaving that page value as it was.
            if (property != null)
            {
                this.m_UserControl.Setting_RowCount = (int) Convert.ChangeType(property.DefaultValue, property.PropertyType);
            }
            property = Perception.Properties.Settings.Default.Properties["UserTableDefaultColumnCount"];
            if (property != null)
            {
                this.m_UserControl.Setting_ColumnCount = (int) Convert.ChangeType(property.DefaultValue, property.PropertyType);
            }
            property = Perception.Properties.Settings.Default.Properties["UserTableDefaultRowHeading"];
            if (property != null)
            {
                // Converted to the declared property type first, then cast to the enum.
                this.m_UserControl.Setting_RowHeading = (RowHeadingSelection) Convert.ChangeType(property.DefaultValue, property.PropertyType);
            }
        }

        /// <summary>
        /// A disposed page is replaced, so values left in the old page are not carried over.
        /// </summary>
        public UserControl CreateUserControl()
        {
            if ((this.m_UserControl == null) || this.m_UserControl.IsDisposed)
            {
                this.m_UserControl = new Perception.Settings.Table.Controls.TableSetupControl();
            }
            return this.m_UserControl;
        }
    }
}
