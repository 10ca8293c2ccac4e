/*
 * Combo box that draws its own items, expanding tab characters at configurable tab stops. Each
 * time the list opens, it widens the drop-down to fit the widest item measured with those same tab
 * stops. Measuring and drawing build the same string format, so the measured width matches what is
 * drawn.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Perception.PowerWizard
{
  internal class TabbedComboBox : ComboBox
  {
    /// <summary>
    /// Tab stops applied to both measurement and drawing; null leaves the default tab handling.
    /// </summary>
    private float[] _tabStops = null;
    public TabbedComboBox()
    {
      // Owner drawing makes OnDrawItem run for each item. The list style stops typing into the
      // box.
      DrawMode = DrawMode.OwnerDrawFixed;
      DropDownStyle = ComboBoxStyle.DropDownList;
    }
    protected override void OnDropDown(System.EventArgs e)
    {
      base.OnDropDown(e);
      // The width is recomputed on every open, so items added after construction are counted.
      SetDropDownWidth();
    }

    /// <summary>
    ///  Sets the tab stops used to measure and draw the items
    /// </summary>
    internal void SetTabStops(float[] tabStops)
    {
      // Only the reference is stored. It takes effect on the next draw or drop-down.
      _tabStops = tabStops;
    }

    private void SetDropDownWidth()
    {
      // find width needed to show all items
      int maxWidth = this.Width;
      using (Graphics g = this.CreateGraphics())
      {
        foreach (var item in Items)
        {
          string s = item.ToString();
          using (StringFormat stringFormat = new StringFormat())
          {
            stringFormat.Alignment = StringAlignment.Near;
            stringFormat.LineAlignment = StringAlignment.Center;
            if (_tabStops != null)
            {
              stringFormat.SetTabStops(0, _tabStops);
            }

            SizeF size = g.MeasureString(s, this.Font, int.MaxValue, stringFormat);
            // Adds 4 pixels of padding and rounds up. For example, a measured width of 101.3 gives
            // Ceiling(105.3), which is 106.
            int w = (int)Math.Ceiling(size.Width + 4);
            maxWidth = Math.Max(maxWidth, w);
          }
        }
      }

      DropDownWidth = maxWidth;
    }

    protected override void OnDrawItem(DrawItemEventArgs e)
    {
      // A negative index carries no item, so nothing is drawn for it.
      if (e.Index >= 0)
      {
        string itemText = Items[e.Index].ToString();
        e.DrawBackground();

        using (StringFormat stringFormat = new StringFormat())
        {
          stringFormat.Alignment = StringAlignment.Near;
          stringFormat.LineAlignment = StringAlignment.Center;
          if (_tabStops != null)
          {
            stringFormat.SetTabStops(0.0F, _tabStops);
          }

          using (Brush solidBrush = new SolidBrush(e.ForeColor))
          {
            SizeF size = e.Graphics.MeasureString(itemText, this.Font, int.MaxValue, stringFormat);
            int w = (int)Math.Ceiling(size.Width + 4);
            // The text rectangle is as wide as the measured text rather than the item bounds, so
            // long items are not clipped by the bounds width.
            e.Graphics.DrawString(itemText, this.Font, solidBrush, new RectangleF(e.Bounds.X, e.Bounds.Y, w, e.Bounds.Height), stringFormat);
          }
        }
        
        e.DrawFocusRectangle();
      }
    }

    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // TabbedComboBox
      // 
      this.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
      this.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.ResumeLayout(false);

    }
  }
}
