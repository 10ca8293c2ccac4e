/*
 * Offers two fixed choices each for the display's live mode and its trigger alignment, writing
 * each selection into Display.Layout and, on load, selecting the layout's current values.
 */
namespace Perception.Components.Dialog.SetupForms.GroupBoxes
{
    using System.Windows.Forms;
    using TimeView;

    /// <summary>
    /// How a display shows live data: its live mode and trigger alignment.
    /// </summary>
    public class AcquisitionBehaviorGroup : DisplaySetupGroup
    {
        private readonly ComboBox m_LiveMode;
        private readonly ComboBox m_Trigger;

        public AcquisitionBehaviorGroup()
            : base("During acquisition")
        {
            // The lists hold the enum values themselves, so the selected item is cast straight
            // back when it is written.
            m_LiveMode = AddChoice("Live display", new object[] { LiveDisplayMode.TIME_FIXED, LiveDisplayMode.Live_PeakPeak },
                m => Display.Layout.LiveDisplayMode = (LiveDisplayMode)m);
            m_Trigger = AddChoice("Trigger alignment", new object[] { LiveTriggerModeType.TM_OFF, LiveTriggerModeType.AlwaysAlign },
                m => Display.Layout.LiveTriggerMode = (LiveTriggerModeType)m);
        }

        protected override void LoadSettings()
        {
            m_LiveMode.SelectedItem = Display.Layout.LiveDisplayMode;
            m_Trigger.SelectedItem = Display.Layout.LiveTriggerMode;
        }
    }
}
