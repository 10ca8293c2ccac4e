using System.Windows.Forms;
using Perception.Sheets;

namespace Perception.Restrictions
{
    /// <summary>
    /// Definer > Control restrictions: one tree per sheet with the sheet's controls that take
    /// restrictions (IRestrictions) as its children, numbered in the order of the sheets and their
    /// controls within the controls' ID range.
    /// </summary>
    internal class ControlRestrictionsSetupForm : BaseRestrictionsSetupForm
    {
        public ControlRestrictionsSetupForm() :
            base(Perception.Properties.Resources.IDS_RESTRICTIONS_CONTROL)
        {
        }

        protected override void InitializeInternal()
        {
            int id = RestrictionsObjectManager.RESTRICTIONS_ID_CONTROLS_START;
            foreach (ISheet sheet in SheetManager.Instance)
            {
                Control control = sheet as Control;
                if (control == null)
                    continue;

                RestrictionItem parent = CreateItem(null, sheet.UserName, 0, ++id);
                AddControls(parent, control, ref id);
            }
        }

        private void AddControls(RestrictionItem parent, Control control, ref int id)
        {
            foreach (Control child in control.Controls)
            {
                if (child is IRestrictions && id < RestrictionsObjectManager.RESTRICTIONS_ID_CONTROLS_END)
                    CreateItem(parent, string.IsNullOrEmpty(child.Text) ? child.Name : child.Text, 0, ++id);
                AddControls(parent, child, ref id);
            }
        }

        protected override void ResetAllItemsAbstract()
        {
            if (m_RestrictionsObjectManager == null)
                return;

            m_RestrictionsObjectManager.RemoveRestrictions(
                RestrictionsObjectManager.RESTRICTIONS_ID_CONTROLS_START,
                RestrictionsObjectManager.RESTRICTIONS_ID_CONTROLS_END);
        }
    }
}
