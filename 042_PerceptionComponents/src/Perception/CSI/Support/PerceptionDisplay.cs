namespace Perception.CSI.Support
{
    using System.Windows.Forms;
    using Perception.Components;

    /// <summary>
    /// A time display that a sheet of its own places on its forms: the display component (pDisplay)
    /// filling the control, which the sheet registers with the component manager and lays out.
    /// </summary>
    public class PerceptionDisplay : UserControl
    {
        private readonly Display m_Display;

        public PerceptionDisplay()
        {
            m_Display = new Display { Dock = DockStyle.Fill };
            Controls.Add(m_Display);
        }

        /// <summary>
        /// The display component inside.
        /// </summary>
        public Display pDisplay
        {
            get { return m_Display; }
        }

        /// <summary>
        /// The display's user name (its name among the program's components).
        /// </summary>
        public string UserName
        {
            get { return m_Display.UserName; }
            set { m_Display.UserName = value; }
        }
    }
}
