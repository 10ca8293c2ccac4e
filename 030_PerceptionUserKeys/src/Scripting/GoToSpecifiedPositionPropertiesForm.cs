/*
 * A modal dialog for entering an X position, as a data source name or a fixed value, and a flag to
 * center the display on the cursor. Callers set XPosition and CenterDisplayAtCursor, call
 * ShowDialog, and read the two properties back if the result is OK.
 */
using System.Windows.Forms;
using System.Drawing.Printing;

using Perception;
using Perception.DXperience;
using Perception.UserKeys.Properties;
using Perception.Controls;

namespace Perception.UserKeys.Scripting
{
  internal class GoToSpecifiedPositionPropertiesForm : PerceptionForm
  {
    private System.ComponentModel.IContainer components = null;
    private Perception.NavigatorTrees.DataSourceSelector dssXPosition;
    private System.Windows.Forms.Label lblSource;
    private System.Windows.Forms.Button btnOk;
    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.CheckBox chkCenterDisplayOnCursor;

    /// <summary>
    /// With an empty caption, a generic "configure" title is built and the designer's label text is
    /// kept; with a caption, both the title and the source label text are replaced.
    /// </summary>
    public GoToSpecifiedPositionPropertiesForm(string caption = "")
    {
      this.InitializeComponent();
      if (string.IsNullOrEmpty(caption))
      {
        this.Text = string.Format(Resources.IDS_CONFIGURE_SCRIPTACTION_CAPTION, Resources.IDS_ACTION_GOTO_X_POSITION_NAME);
      }
      else
      {
        this.Text = caption;
        this.lblSource.Text = Resources.IDS_CONFIGURE_SOURCE_LABEL_TEXT;
      }
      // The flags are combined so the selector offers only string, double, date-time and integer
      // pool entries.
      this.dssXPosition.Filter = DataSrcManager.PoolEntryType.STRING | DataSrcManager.PoolEntryType.Double | DataSrcManager.PoolEntryType.DATETIME | DataSrcManager.PoolEntryType.INT;

    }

    /// <summary>
    /// Returns whatever text the selector holds, unparsed; it can be empty.
    /// </summary>
    internal string XPosition
    {
      get { return this.dssXPosition.DataSourceName; }
      set { this.dssXPosition.DataSourceName = value; }
    }

    internal bool CenterDisplayAtCursor
    {
      get { return this.chkCenterDisplayOnCursor.Checked; }
      set { this.chkCenterDisplayOnCursor.Checked = value; }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// The OK and Cancel buttons carry their DialogResult and are the Accept and Cancel buttons, so
    /// Enter and Esc close the dialog with that result.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GoToSpecifiedPositionPropertiesForm));
      this.lblSource = new System.Windows.Forms.Label();
      this.btnOk = new System.Windows.Forms.Button();
      this.btnCancel = new System.Windows.Forms.Button();
      this.dssXPosition = new Perception.NavigatorTrees.DataSourceSelector();
      this.chkCenterDisplayOnCursor = new System.Windows.Forms.CheckBox();
      this.SuspendLayout();

      // lblSource
      resources.ApplyResources(this.lblSource, "lblSource");
      this.lblSource.Name = "lblSource";

      // btnOk
      resources.ApplyResources(this.btnOk, "btnOk");
      this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btnOk.Name = "btnOk";

      // btnCancel
      resources.ApplyResources(this.btnCancel, "btnCancel");
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Name = "btnCancel";

      // dssXPosition
      resources.ApplyResources(this.dssXPosition, "dssXPosition");
      this.dssXPosition.BlockSearchResultListOnNumericalInput = true;
      this.dssXPosition.CUEBannerText = "Enter the data source (or fixed value) you want to use as X position";
      this.dssXPosition.Name = "dssXPosition";

      // chkCenterDisplayOnCursor
      resources.ApplyResources(this.chkCenterDisplayOnCursor, "chkCenterDisplayOnCursor");
      this.chkCenterDisplayOnCursor.Name = "chkCenterDisplayOnCursor";

      // GoToSpecifiedPositionPropertiesForm
      this.AcceptButton = this.btnOk;
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.CancelButton = this.btnCancel;
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.chkCenterDisplayOnCursor);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.btnOk);
      this.Controls.Add(this.lblSource);
      this.Controls.Add(this.dssXPosition);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "GoToSpecifiedPositionPropertiesForm";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
