/*
 * Owner-drawn, non-editable combo box that widens its drop-down list to fit the widest item each
 * time the list opens. Measuring in SetDropDownWidth and drawing in OnDrawItem use the same string
 * format with a 50 px tab stop, so measured widths match what is drawn.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Perception.PowerWizard
{
    /// <summary>
    /// This class was created for PowerWiz 8.
    /// It extends the standard ComboBox with the ability to draw longer Strings in the drop down list (to the left).
    /// This functionality is used in the ComboBoxes which allow selecting a RPM Sensor channel
    /// to show the RPM Sensor "name" as well as the motor number.
    /// </summary>
    class ChannelSelectionComboBox : ComboBox
    {
        public ChannelSelectionComboBox()
        {
            // OwnerDrawFixed makes OnDrawItem responsible for painting every item.
            DrawMode = DrawMode.OwnerDrawFixed;
            DropDownStyle = ComboBoxStyle.DropDownList;
        }

        protected override void OnDropDown(EventArgs e)
        {
            base.OnDropDown(e);
            // The width is recomputed on every open, so items added after construction are
            // measured too.
            SetDropDownWidth();
        }

        private void SetDropDownWidth()
        {
            // The list is never narrower than the combo box itself.
            int maxWidth = Width;
            using (var g = this.CreateGraphics())
            {
                foreach (var item in Items)
                {
                    string targetString = item.ToString();
                    using (var stringFormat = new StringFormat())
                    {
                        stringFormat.Alignment = StringAlignment.Near;
                        stringFormat.LineAlignment = StringAlignment.Center;
                        stringFormat.SetTabStops(0.0f, new float[] { 50.0f });
                        var rect = g.MeasureString(targetString, this.Font, int.MaxValue, stringFormat);
                        // The extra 4 px leaves room for the 2 px left offset used when drawing.
                        int targetStringWidth = (int)Math.Ceiling(rect.Width + 4);
                        maxWidth = Math.Max(maxWidth, targetStringWidth);
                    }
                }
            }
            DropDownWidth = maxWidth;
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // Index is -1 when there is no item to draw; then neither background nor focus
            // rectangle is painted.
            if (e.Index >= 0)
            {
                string targetString = Items[e.Index].ToString();
                e.DrawBackground();
                using (var stringFormat = new StringFormat())
                {
                    stringFormat.Alignment = StringAlignment.Near;
                    stringFormat.LineAlignment = StringAlignment.Center;
                    stringFormat.SetTabStops(0.0f, new float[] { 50.0f });
                    using (Brush brush = new SolidBrush(e.ForeColor))
                    {
                        var rect = e.Graphics.MeasureString(targetString, this.Font, int.MaxValue, stringFormat);
                        int targetStringWidth = (int)Math.Ceiling(rect.Width + 4);
                        e.Graphics.DrawString(targetString, this.Font, brush, new RectangleF((e.Bounds.X + 2), e.Bounds.Y, targetStringWidth, e.Bounds.Height), stringFormat);
                    }
                }
                e.DrawFocusRectangle();
            }
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ChannelSelectionComboBox
            // 
            DrawMode = DrawMode.OwnerDrawFixed;
            DropDownStyle = ComboBoxStyle.DropDownList;
            this.ResumeLayout(false);
        }
    }
}
