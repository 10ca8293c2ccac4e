using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Perception.Controls;

namespace Perception.PowerWizard
{
  /// <summary>
  /// Base class for contol that lets you modify data in <see cref="PWChannel"/>.
  /// </summary>
  public partial class InvertSignalBaseControl
  {
    #region Fields

    private IContainer components;
    protected CheckBox chkInvert;
    protected ToolTip toolTip;
    protected PictureBox pbInvert;
    public DoubleBufferedTableLayoutPanel tlpInvert;

    #endregion Fields

    #region Private methods

    /// <summary>
    /// Releases the unmanaged resources used by the <see cref="PowerWizard.InvertSignalBaseControl"/> and optionally releases the managed resources.
    /// </summary>
    /// <param name="disposing">If set to <c>true</c> disposing.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.tlpInvert = new Perception.Controls.DoubleBufferedTableLayoutPanel();
      this.pbInvert = new System.Windows.Forms.PictureBox();
      this.chkInvert = new System.Windows.Forms.CheckBox();
      this.toolTip = new System.Windows.Forms.ToolTip(this.components);
      this.tlpInvert.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pbInvert)).BeginInit();
      this.SuspendLayout();
      // 
      // tlpInvert
      // 
      this.tlpInvert.AutoSize = true;
      this.tlpInvert.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.tlpInvert.ColumnCount = 2;
      this.tlpInvert.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tlpInvert.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tlpInvert.Controls.Add(this.pbInvert, 1, 0);
      this.tlpInvert.Controls.Add(this.chkInvert, 0, 0);
      this.tlpInvert.Dock = System.Windows.Forms.DockStyle.Top;
      this.tlpInvert.Location = new System.Drawing.Point(0, 0);
      this.tlpInvert.Margin = new System.Windows.Forms.Padding(0);
      this.tlpInvert.Name = "tlpInvert";
      this.tlpInvert.RowCount = 1;
      this.tlpInvert.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpInvert.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this.tlpInvert.Size = new System.Drawing.Size(150, 21);
      this.tlpInvert.TabIndex = 1;
      // 
      // pbInvert
      // 
      this.pbInvert.BackColor = System.Drawing.Color.Transparent;
      this.pbInvert.Dock = System.Windows.Forms.DockStyle.Top;
      this.pbInvert.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.pbInvert.Location = new System.Drawing.Point(131, 3);
      this.pbInvert.Margin = new System.Windows.Forms.Padding(3, 3, 3, 2);
      this.pbInvert.Name = "pbInvert";
      this.pbInvert.Size = new System.Drawing.Size(16, 16);
      this.pbInvert.TabIndex = 49;
      this.pbInvert.TabStop = false;
      // 
      // chkInvert
      // 
      this.chkInvert.Dock = System.Windows.Forms.DockStyle.Top;
      this.chkInvert.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.chkInvert.Location = new System.Drawing.Point(3, 0);
      this.chkInvert.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
      this.chkInvert.Name = "chkInvert";
      this.chkInvert.Size = new System.Drawing.Size(122, 21);
      this.chkInvert.TabIndex = 3;
      this.chkInvert.Text = "Invert signal";
      // 
      // InvertSignalBaseControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.tlpInvert);
      this.Margin = new System.Windows.Forms.Padding(0);
      this.Name = "InvertSignalBaseControl";
      this.tlpInvert.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.pbInvert)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion Private methods
  }
}
