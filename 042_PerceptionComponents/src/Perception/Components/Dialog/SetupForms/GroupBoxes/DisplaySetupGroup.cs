/*
 * Base of the display setup groups. A subclass adds its controls in its constructor through the
 * Add helpers, giving each one a delegate that writes the value into the display. InitSettings
 * stores the display and runs LoadSettings with m_Loading set, so the change events that loading
 * fires are not written back. Write is the single gate for every delegate: changes are dropped
 * while loading or while no display is set.
 */
namespace Perception.Components.Dialog.SetupForms.GroupBoxes
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using TimeDisplayLib;
    using TimeView;

    /// <summary>
    /// A group of display settings on a preference page. InitSettings shows the settings of a
    /// display; each change is written into that display at once.
    /// </summary>
    public abstract class DisplaySetupGroup : GroupBox
    {
        /// <summary>
        /// Stacks the controls top to bottom without wrapping and scrolls when they do not fit.
        /// </summary>
        private readonly FlowLayoutPanel m_Panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
        /// <summary>
        /// True only while LoadSettings runs; Write drops every change during that time.
        /// </summary>
        private bool m_Loading;

        protected DisplaySetupGroup(string text)
        {
            Text = text;
            Controls.Add(m_Panel);
        }

        protected TimeDisplay Display { get; private set; }

        protected DPageProp PageProp
        {
            // These properties go through Display, so they are valid only after InitSettings has
            // set a display.
            get { return Display.Layout.LayoutProp.PageProp; }
        }

        protected DPaneProp PaneProp
        {
            get { return Display.Layout.LayoutProp.PaneProp; }
        }

        /// <summary>
        /// Shows the settings of display; firstTime is true for the first call of a page.
        /// </summary>
        public void InitSettings(TimeDisplay display, bool firstTime)
        {
            // A null display is still stored, which makes Write drop later changes until a display
            // is set.
            Display = display;
            if (display == null)
            {
                return;
            }

            m_Loading = true;
            try
            {
                LoadSettings();
            }
            finally
            {
                // Reset in finally, so a LoadSettings that throws does not block all later writes.
                m_Loading = false;
            }
        }

        protected abstract void LoadSettings();

        protected CheckBox AddCheck(string text, Action<bool> apply)
        {
            var box = new CheckBox { Text = text, AutoSize = true };
            box.CheckedChanged += (s, e) => Write(() => apply(box.Checked));
            m_Panel.Controls.Add(box);
            return box;
        }

        protected NumericUpDown AddNumber(string text, decimal minimum, decimal maximum, decimal increment, Action<decimal> apply)
        {
            m_Panel.Controls.Add(new Label { Text = text, AutoSize = true });
            // An increment below 1 shows one decimal place; for example, 0.5 gives one decimal and
            // 1 gives none.
            var number = new NumericUpDown { Minimum = minimum, Maximum = maximum, Increment = increment, DecimalPlaces = increment < 1 ? 1 : 0 };
            number.ValueChanged += (s, e) => Write(() => apply(number.Value));
            m_Panel.Controls.Add(number);
            return number;
        }

        protected ComboBox AddChoice(string text, object[] items, Action<object> apply)
        {
            m_Panel.Controls.Add(new Label { Text = text, AutoSize = true });
            var choice = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };
            choice.Items.AddRange(items);
            // Loading sets SelectedItem, which fires this event too; Write blocks it while
            // m_Loading is set.
            choice.SelectedIndexChanged += (s, e) => Write(() => apply(choice.SelectedItem));
            m_Panel.Controls.Add(choice);
            return choice;
        }

        /// <summary>
        /// A button showing a colour (an OLE colour value); a click picks another.
        /// </summary>
        protected Button AddColor(string text, Action<uint> apply)
        {
            var button = new Button { Text = text, AutoSize = true };
            button.Click += (s, e) =>
            {
                using (var dialog = new ColorDialog { Color = button.BackColor })
                {
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        // The button shows the new colour even when no display is set; only the
                        // write goes through Write.
                        SetColor(button, (uint)ColorTranslator.ToOle(dialog.Color));
                        Write(() => apply((uint)ColorTranslator.ToOle(dialog.Color)));
                    }
                }
            };
            m_Panel.Controls.Add(button);
            return button;
        }

        protected static void SetColor(Button button, uint oleColor)
        {
            // FromOle reverses ColorTranslator.ToOle, so a colour read from the page shows as it
            // was stored.
            button.BackColor = ColorTranslator.FromOle((int)oleColor);
        }

        protected static decimal Clip(NumericUpDown number, decimal value)
        {
            // Assigning NumericUpDown.Value outside its range throws, so values are clipped first;
            // with 4 to 72, 100 becomes 72.
            return Math.Max(number.Minimum, Math.Min(number.Maximum, value));
        }

        private void Write(Action apply)
        {
            if (!m_Loading && Display != null)
            {
                apply();
            }
        }
    }
}
