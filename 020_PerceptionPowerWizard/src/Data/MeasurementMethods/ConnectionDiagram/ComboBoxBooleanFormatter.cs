/*
 * Wraps a bool with display text so a combo box can offer boolean choices; code reads Value back
 * from the selected item.
 */
#region UsingDirectives
#pragma warning disable 108,114


#endregion

namespace Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram
{
    internal class ComboBoxBooleanFormatter
    {
        #region Construction

        public ComboBoxBooleanFormatter(bool value, string userFriendlyText)
        {
            this.Value = value;
            this.UserFriendlyText = userFriendlyText;
        }

        #endregion

        #region Model

        internal bool Value { get; set; }

        internal string UserFriendlyText { get; private set; }

        #endregion

        /// <summary>
        /// A ComboBox displays each item's ToString, so the user sees UserFriendlyText rather than
        /// the bool.
        /// </summary>
        public override string ToString()
        {
            return this.UserFriendlyText;
        }
    }
}
