/*
 * Shows one user key as a fixed-size button whose image, text and tooltip mirror the key's
 * properties. SetUserKey moves the PropertyChanged subscription to the new key and reloads the
 * display, and change notifications are marshalled to the UI thread before they touch the button.
 * Outside setup mode a click runs the key's script action. Dragging past the system drag threshold
 * starts a Move drag that carries the button itself, shown with a custom cursor made of a drag
 * icon and a faded image of the button.
 */
using Perception.Interfaces;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using DevExpress.Utils;
using Perception.Win32;
using Perception.Controls;
using Perception.Common.Helpers;

namespace Perception.UserKeys.Usercontrols
{
  internal class UserKeyControl : Button
  {
    private bool m_bDisposed; // = false;
    private ToolTipController toolTip;
    private IContainer components;
    private IUserKey m_UserKey;
    /// <summary>
    /// Records where the left button went down; Point.Empty means no drag is pending.
    /// </summary>
    private Point m_ptMouseDown = Point.Empty;

    #region Constructors

    public UserKeyControl() :
      this(false)
    {
    }

    public UserKeyControl(bool setupMode = false)
      : base()
    {
      InitializeComponent();
      SetupMode = setupMode;
    }

    #endregion

    #region Mouse Control Events Handling

    protected override void OnMouseDown(MouseEventArgs e)
    {
      Focus();

      base.OnMouseDown(e);

      if (e.Button == MouseButtons.Left)
      {
        m_ptMouseDown = e.Location;
      }
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);

      // Clearing this on release stops later mouse moves from starting a drag.
      m_ptMouseDown = Point.Empty;
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);

      if (e.Button == MouseButtons.Left)
      {
        if (m_ptMouseDown == Point.Empty)
          return;

        int xDiff = m_ptMouseDown.X - e.X;
        int yDiff = m_ptMouseDown.Y - e.Y;
        // The drag threshold comes from the system. For example, with a press at (10, 10) and an
        // SM_CXDRAG of 4, moving to (15, 10) gives |xDiff| 5 > 4 and starts the drag, but (13, 10)
        // does not.
        int cdx = User32.GetSystemMetrics((int)SystemMetric.SM_CXDRAG);
        int cdy = User32.GetSystemMetrics((int)SystemMetric.SM_CYDRAG);

        if ((Math.Abs(xDiff) > cdx) ||
            (Math.Abs(yDiff) > cdy))
        {
          // This control is the drag data, so drop targets receive the UserKeyControl itself.
          DoDragDrop(this, DragDropEffects.Move);
        }
      }
    }

    #endregion

    /// <summary>
    /// Holds the last composed drag cursor. Its icon handle is destroyed before a new cursor is
    /// built, so repeated feedback events don't pile up handles.
    /// </summary>
    private System.Windows.Forms.Cursor m_curDragImage = null;
    protected override void OnGiveFeedback(GiveFeedbackEventArgs gfbevent)
    {
      base.OnGiveFeedback(gfbevent);

      System.Windows.Forms.Cursor cursor = null;
      DragDropEffects effect = gfbevent.Effect;
      // Only Move and None get the custom drag cursor; any other effect falls through to the
      // default cursors.
      switch (effect)
      {
        case DragDropEffects.Move:
          cursor = SharedCursors.GetCursor(PerceptionCursor.DragMove);
          break;
        case DragDropEffects.None:
          cursor = SharedCursors.GetCursor(PerceptionCursor.DragNone);
          break;
      }

      if (cursor != null)
      {
        gfbevent.UseDefaultCursors = false;

        if (m_curDragImage != null)
        {
          Win32.User32.DestroyIcon(m_curDragImage.Handle);
          m_curDragImage.Dispose();
          m_curDragImage = null;
        }

        // Leaves room for the drag icon at the top left plus the button offset by the icon size. A
        // 32 by 32 icon over a 54 by 54 button gives an 86 by 86 bitmap, with the button drawn at
        // (32, 32).
        Bitmap bitmapCursor = new Bitmap(this.Width + cursor.Size.Width, this.Height + cursor.Size.Height);

        using (Graphics graphicsCursor = Graphics.FromImage(bitmapCursor))
        {
          cursor.DrawStretched(graphicsCursor, new Rectangle(0, 0, cursor.Size.Width, cursor.Size.Height));

          Bitmap bitmap2 = new Bitmap(this.Width, this.Height);
          DrawToBitmap(bitmap2, new Rectangle(0, 0, this.Width, this.Height));

          Bitmap bitmapTransparent = BitmapHelper.SetBitmapOpacity(bitmap2, 0.94f);
          graphicsCursor.DrawImage(bitmapTransparent, new Rectangle(cursor.Size.Width, cursor.Size.Height, bitmapTransparent.Width, bitmapTransparent.Height));
          bitmapTransparent.Dispose();
          bitmap2.Dispose();
        }

        m_curDragImage = CursorHelper.CreateCursor(bitmapCursor, 6, 9);

        Cursor.Current = m_curDragImage;
        bitmapCursor.Dispose();

        return;
      }

      gfbevent.UseDefaultCursors = true;
    }

    internal IUserKey UserKey
    {
      get
      {
        return m_UserKey;
      }
      set
      {
        // Assigning the same key reference does nothing, so the display is not reset.
        if (m_UserKey == value)
          return;

        SetUserKey(value);
      }
    }

    /// <summary>
    /// While this is true, OnClick does not run the key's action.
    /// </summary>
    [Browsable(true)]
    [DefaultValue(false)]
    public bool SetupMode
    {
      get;
      set;
    }

    #region Private Methods

    #region Garbace Collect

    /// <summary>
    /// Runs only once. Releasing the key unhooks PropertyChanged, so the key stops calling into
    /// this control; exceptions are swallowed.
    /// </summary>
    private void CleanUp()
    {
      if (m_bDisposed == true)
        return;

      try
      {
        SetUserKey(null);
      }
      catch { }

      m_bDisposed = true;
    }

    #endregion

    #region UserKey Events Handling

    private void HookUserKey(IUserKey userKey)
    {
      if (userKey == null)
        return;

      userKey.PropertyChanged += userKey_PropertyChanged;
    }

    private void UnhookUserKey(IUserKey userKey)
    {
      if (userKey == null)
        return;

      userKey.PropertyChanged -= userKey_PropertyChanged;
    }

    /// <summary>
    /// Property changes may come from other threads. userKey_PropertyChanged marshals to the UI
    /// thread with BeginInvoke before these handlers touch the control.
    /// </summary>
    private void userKey_ImageChanged(System.Drawing.Image image)
    {
      Image = image;
    }

    private void userKey_TooltipTextChanged(string tooltipText)
    {
      toolTip.SetToolTip(this, tooltipText);
    }

    private void userKey_TextChanged(string text)
    {
      Text = text;
    }

    private void userKey_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (InvokeRequired)
      {
        BeginInvoke(new PropertyChangedEventHandler(userKey_PropertyChanged), new object[] { sender, e });
        return;
      }

      IUserKey userKey = sender as IUserKey;
      if (userKey == null)
        return;

      // Property names are matched exactly and case-sensitively, and each name updates only its
      // own part of the button.
      if (0 == string.Compare(e.PropertyName, "Image"))
        userKey_ImageChanged(userKey.Image);

      if (0 == string.Compare(e.PropertyName, "Text"))
        userKey_TextChanged(userKey.Text);

      if (0 == string.Compare(e.PropertyName, "TooltipText"))
        userKey_TooltipTextChanged(userKey.TooltipText);

      // Runs on the UI thread, after the updates above have been applied.
      SetTextAndImageAllign();
    }

    /// <summary>
    /// Clears image, text and tooltip first, so a null key leaves a blank button with nothing left
    /// over from the previous key.
    /// </summary>
    private void InitUserKey(IUserKey userKey)
    {
      Image = null;
      Text = string.Empty;
      toolTip.SetToolTip(this, string.Empty);
      if (userKey == null)
        return;

      Image = userKey.Image;
      Text = userKey.Text;
      SetTextAndImageAllign();
      toolTip.SetToolTip(this, userKey.TooltipText);
    }

    private void SetUserKey(IUserKey userKey)
    {
      // Unhooks the old key before hooking the new one, so notifications from the old key no
      // longer reach the button.
      UnhookUserKey(m_UserKey);
      m_UserKey = userKey;
      HookUserKey(m_UserKey);
      InitUserKey(m_UserKey);
    }

    #endregion

    /// <summary>
    /// With both image and text, the image sits at the top and the text at the bottom; with only
    /// one of them, it is centred.
    /// </summary>
    private void SetTextAndImageAllign()
    {
      if (Image == null)
        TextAlign = ContentAlignment.MiddleCenter;
      else
        TextAlign = ContentAlignment.BottomCenter;

      if (string.IsNullOrEmpty(Text))
        ImageAlign = ContentAlignment.MiddleCenter;
      else
        ImageAlign = ContentAlignment.TopCenter;
    }


    protected override void OnClick(EventArgs e)
    {
      // Click subscribers run even in setup mode; only running the action is skipped.
      base.OnClick(e);

      if (SetupMode == true)
        return;

      if (m_UserKey == null)
        return;

      IScriptAction scriptAction = m_UserKey.ScriptAction;
      if (scriptAction == null)
        return;

      // The context gets this button and the action cast to IScript, which is null for actions
      // that are not scripts.
      scriptAction.RunAction(new UserKeyContext(this, scriptAction as IScript));
    }
    #endregion

    #region Form Methods

    [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.Windows.Data.BindingOperations.ClearAllBindings(System.Windows.DependencyObject)")]
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        CleanUp();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new Container();
      this.toolTip = new ToolTipController();
      this.SuspendLayout();
      // 
      // UserKeyControl
      // 
      this.ImageAlign = ContentAlignment.TopCenter;
      this.MaximumSize = new Size(54, 54);
      this.MinimumSize = new Size(54, 54);
      this.Size = new Size(54, 54);
      this.TextAlign = ContentAlignment.BottomCenter;
      this.UseVisualStyleBackColor = false;
      this.ResumeLayout(false);
    }

    #endregion

    /// <summary>
    /// Shared by every instance; all three size properties read it.
    /// </summary>
    internal static System.Drawing.Size s_UserKeySize = new System.Drawing.Size(54, 54);
    /// <summary>
    /// Hides Control.Size. The getter reports s_UserKeySize and the setter ignores its value, so
    /// resizing through this type has no effect.
    /// </summary>
    public new System.Drawing.Size Size
    {
      get
      {
        return s_UserKeySize;
      }
      set
      {
        base.Size = s_UserKeySize;
      }
    }

    /// <summary>
    /// Minimum and maximum are both pinned to s_UserKeySize, whatever value is assigned.
    /// </summary>
    public override Size MaximumSize
    {
      get
      {
        return s_UserKeySize;
      }
      set
      {
        base.MaximumSize = s_UserKeySize;
      }
    }

    public override Size MinimumSize
    {
      get
      {
        return s_UserKeySize;
      }
      set
      {
        base.MinimumSize = s_UserKeySize;
      }
    }
  }
}
