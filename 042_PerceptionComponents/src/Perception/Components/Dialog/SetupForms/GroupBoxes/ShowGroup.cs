/*
 * Three check boxes for events, cursor values and the time scale indicator; events are kept in the
 * page properties and the other two on the display itself.
 */
namespace Perception.Components.Dialog.SetupForms.GroupBoxes
{
    using System.Windows.Forms;

    /// <summary>
    /// What a display shows besides its traces: events, cursor values and the time scale.
    /// </summary>
    public class ShowGroup : DisplaySetupGroup
    {
        private readonly CheckBox m_Events;
        private readonly CheckBox m_CursorValues;
        private readonly CheckBox m_TimeScale;

        public ShowGroup()
            : base("Show")
        {
            m_Events = AddCheck("Events", v => PageProp.EventShow = v);
            // These two are set on the display directly, not through PageProp.
            m_CursorValues = AddCheck("Cursor values", v => Display.ShowCursorValues = v);
            m_TimeScale = AddCheck("Time scale indicator", v => Display.ShowTimeScaleIndicator = v);
        }

        protected override void LoadSettings()
        {
            m_Events.Checked = PageProp.EventShow;
            m_CursorValues.Checked = Display.ShowCursorValues;
            m_TimeScale.Checked = Display.ShowTimeScaleIndicator;
        }
    }
}
