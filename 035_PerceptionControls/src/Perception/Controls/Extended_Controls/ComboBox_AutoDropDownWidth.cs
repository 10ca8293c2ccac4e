namespace Perception.Controls.Extended_Controls
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// A combo box whose drop-down widens, each time it opens, to fit its longest item text.
    /// </summary>
    public class ComboBox_AutoDropDownWidth : ComboBox
    {
        protected override void OnDropDown(EventArgs e)
        {
            base.OnDropDown(e);

            int width = Width;
            foreach (object item in Items)
                width = Math.Max(width, TextRenderer.MeasureText(GetItemText(item), Font).Width);
            if (Items.Count * ItemHeight >= DropDownHeight)
                width += SystemInformation.VerticalScrollBarWidth;
            DropDownWidth = width;
        }
    }
}
