namespace Perception.Controls.Extended_Controls
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// The hint label shared by the cue-banner text boxes.
    /// </summary>
    internal static class CueBanner
    {
        internal static Label Create(TextBox owner)
        {
            Label banner = new Label();
            banner.AutoSize = false;
            banner.Dock = DockStyle.Fill;
            banner.ForeColor = SystemColors.GrayText;
            banner.BackColor = SystemColors.Window;
            banner.UseMnemonic = false;
            banner.TextAlign = ContentAlignment.MiddleLeft;
            banner.Click += (s, e) => owner.Focus();
            banner.Visible = false;
            owner.Controls.Add(banner);
            EventHandler update = (s, e) => Update(owner, banner);
            owner.TextChanged += update;
            owner.GotFocus += update;
            owner.LostFocus += update;
            owner.EnabledChanged += update;
            owner.FontChanged += update;
            return banner;
        }

        internal static void Update(TextBox owner, Label banner)
        {
            banner.Font = owner.Font;
            banner.Visible = owner.TextLength == 0 && !owner.Focused && banner.Text.Length > 0;
        }
    }
}
