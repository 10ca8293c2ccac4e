using System;
using System.Windows.Forms;

using Perception.Common;
using Perception.Core.ExtensionMethods;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;

namespace Perception.PowerWizard
{
  public abstract partial class InvertSignalBaseControl : UserControl, IChannelPropertiesControl
  {
    #region Constructor

    /// <summary>
    /// Creates a new instance of <see cref="InvertSignalBaseControl"/>.
    /// </summary>
    /// <param name="channel">Channel to invert signal for.</param>
    public InvertSignalBaseControl(IPWChannel channel)
    {
      InitializeComponent();
      // Channel must be assigned before SetupUI so that GetInverted can use it.
      Channel = channel;
      SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint |
        ControlStyles.OptimizedDoubleBuffer, true);
      SetStyle(ControlStyles.ResizeRedraw, false);
      // SetupUI calls the abstract GetInverted from this base constructor, so the derived
      // constructor body has not run yet and fields it assigns are still unset.
      InitUI();
      SetupUI();
      Disposed += OnDisposed;
      // Hooking happens after SetupUI, so setting the initial Checked state does not call
      // SetInverted and write back to the channel.
      HookUIControls();
    }

    #endregion Constructor

    #region Event handlers

    /// <summary>
    /// Removes attached event handlers.
    /// </summary>
    void OnDisposed(object sender, EventArgs e)
    {
      UnHookUIControls();
    }

    /// <summary>
    /// Adds event handlers for UI controls.
    /// </summary>
    private void HookUIControls()
    {
      chkInvert.CheckedChanged += chkInvert_CheckedChanged;
    }
    /// <summary>
    /// Removes event handlers from UI controls.
    /// </summary>
    private void UnHookUIControls()
    {
      chkInvert.CheckedChanged -= chkInvert_CheckedChanged;
    }

    /// <summary>
    /// Handles <see cref="CheckBox.CheckedChanged"/> event for 
    /// <see cref="chkInvert"/> control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    private void chkInvert_CheckedChanged(object sender, EventArgs e)
    {
      CheckBox c = sender as CheckBox;
      // Senders that are not a CheckBox are ignored.
      if (c == null)
      {
        return;
      }
      SetInverted(c.Checked);
    }

    #endregion Event handlers

    #region UI Setup

    /// <summary>
    /// Initializes dyanmic UI aspects of the control.
    /// </summary>
    private void InitUI()
    {
      this.InvokeOnUI(() =>
      {
        // The icon is scaled to the picture box size (16x16 in the designer).
        pbInvert.Image = ImageHelper.GetResizedImageFromIcon(StandardIcons.VistaQuestion, pbInvert.Size);
        toolTip.SetToolTip(pbInvert, Resources.IDS_TOOLTIP_INVERT_HELPTEXT);
      });
    }

    /// <summary>
    /// Setups UI with channel's data.
    /// </summary>
    private void SetupUI()
    {
      this.InvokeOnUI(() =>
      {
        bool inverted = GetInverted(out bool invertPossible);
        chkInvert.Enabled = invertPossible;
        chkInvert.Checked = inverted;
        // The help icon appears only when inversion is unavailable, so its tooltip can explain
        // why.
        pbInvert.Visible = !invertPossible;
      });
    }

    #endregion UI Setup

    #region Properties

    /// <summary>
    /// Gets or sets <see cref="IPWChannel"/> to change properties for.
    /// </summary>
    protected IPWChannel Channel { get; set; }

    /// <summary>
    /// Gets <see cref="IPWChannel"/> to change properties for.
    /// </summary>
    IPWChannel IChannelPropertiesControl.Channel
    {
      get
      {
        return Channel;
      }
    }

    /// <summary>
    /// Refreshes the UI with the data of the <see cref="IPWChannel"/> returned by
    /// <see cref="IChannelPropertiesControl.Channel"/> property.
    /// </summary>
    void IChannelPropertiesControl.UpdateChannelProperties()
    {
      // The handler is hooked by now, so a change in Checked here calls SetInverted with the value
      // just read.
      SetupUI();
    }
    #endregion Properties

    #region Virtual members
    /// <summary>
    /// When implemented gets state of Invert property
    /// (true for invert, false for normal signals).
    /// </summary>
    /// <param name="invertPossible">Indicates if invert property is enabled.</param>
    /// <returns>State of invert property.</returns>
    protected abstract bool GetInverted(out bool invertPossible);

    /// <summary>
    /// When implemented sets state of Invert property
    /// (true for invert, false for normal signals).
    /// </summary>
    /// <param name="invert">New state of Invert property.</param>
    protected abstract void SetInverted(bool invert);
    #endregion Virtual members
  }
}
