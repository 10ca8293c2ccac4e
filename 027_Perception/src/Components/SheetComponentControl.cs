/*
 * Provides the common frame of a sheet component: a header label docked at the top and a fill
 * panel below it, into which derived controls put their view. The header's button and drag events
 * are raised again from the component itself, so listeners get this control as the sender rather
 * than the header. The header's text serves as the component's UserName. Serialize and Deserialize
 * save and restore that name and the linked display name under fixed keys. GetObjectData forwards
 * to the virtual Serialize, so derived controls can add their own values.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Perception.Common;
using Perception.Controls;
using Perception.Interfaces.Components;

namespace Perception.Components
{
    /// <summary>
    /// The frame of the Power Wizard's result components on a user sheet (phasor, harmonic analysis
    /// and spectral displays, setpoint map and table): a header with the component's name and its
    /// maximize and close buttons, the sheet component events, and the name and linked display saved
    /// with it. Derived components put their view into ContentPanel.
    /// </summary>
    public abstract class SheetComponentControl : UserControl, ISheetComponent, ISheetComponentDragDrop, ISheetComponentMaximize, ISheetComponentClose
    {
        /// <summary>
        /// Keys under which the user name and linked display name are stored; saved values must be
        /// read back under exactly the same keys.
        /// </summary>
        private const string serUserName = "SheetComponent.UserName";
        private const string serLinkedDisplayName = "SheetComponent.LinkedDisplayName";

        private readonly GradientHeaderMaximizeLabel lblHeader;
        private string _linkedDisplayName = string.Empty;

        protected SheetComponentControl()
        {
            lblHeader = new GradientHeaderMaximizeLabel { Dock = DockStyle.Top, Height = 22, Name = "lblHeader" };
            ContentPanel = new Panel { Dock = DockStyle.Fill, Name = "pnlContent" };

            SuspendLayout();
            AutoScaleMode = AutoScaleMode.None;
            // The fill panel is added before the top-docked header. WinForms docks controls in
            // reverse order of the collection, so the header takes the top strip first and the
            // panel fills what is left.
            Controls.Add(ContentPanel);
            Controls.Add(lblHeader);
            Size = new Size(400, 300);
            ResumeLayout(false);

            lblHeader.MaximizeRequested += (sender, e) => MaximizeRequested?.Invoke(this, EventArgs.Empty);
            lblHeader.RestoreRequested += (sender, e) => RestoreRequested?.Invoke(this, EventArgs.Empty);
            // A close request raises CloseRequested and then DeleteRequested, so a listener to
            // either event sees the close, in that order.
            lblHeader.CloseRequested += (sender, e) => { CloseRequested?.Invoke(this, EventArgs.Empty); DeleteRequested?.Invoke(this, EventArgs.Empty); };
            lblHeader.DragEnter += (sender, e) => ComponentDragEnter?.Invoke(this, e);
            lblHeader.DragOver += (sender, e) => ComponentDragOver?.Invoke(this, e);
            lblHeader.DragDrop += (sender, e) => ComponentDragDrop?.Invoke(this, e);
            lblHeader.DragLeave += (sender, e) => ComponentDragLeave?.Invoke(this, e);
            // The header must accept drops for its drag events to fire at all; dragging over the
            // content panel raises none of the Component drag events here.
            lblHeader.AllowDrop = true;
        }

        protected Panel ContentPanel { get; }

        /// <summary>
        /// Whether the header with the name and the buttons shows.
        /// </summary>
        public bool ShowHeader
        {
            get { return lblHeader.Visible; }
            set { lblHeader.Visible = value; }
        }

        /// <summary>
        /// The user name of the time display this component follows; empty without one.
        /// </summary>
        public string LinkedDisplayName
        {
            get { return _linkedDisplayName; }
            set
            {
                // Null is stored as empty, so the getter never returns null and assigning null to
                // an empty name changes nothing. The hook runs only on a real change.
                value = value ?? string.Empty;
                if (_linkedDisplayName == value)
                {
                    return;
                }
                _linkedDisplayName = value;
                OnLinkedDisplayNameChanged();
            }
        }

        /// <summary>
        /// Called after LinkedDisplayName has taken a new, different value; the base implementation
        /// does nothing.
        /// </summary>
        protected virtual void OnLinkedDisplayNameChanged()
        {
        }

        /// <summary>
        /// The program's component of the linked display's name, or null.
        /// </summary>
        protected ISheetComponent LinkedDisplayComponent => string.IsNullOrEmpty(_linkedDisplayName) ? null : ProgramProvider.Program?.ComponentManager?[_linkedDisplayName];

        public virtual void Serialize(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(serUserName, UserName);
            info.AddValue(serLinkedDisplayName, LinkedDisplayName);
        }

        /// <summary>
        /// The name is restored before the linked display, and both go through their normal
        /// setters. So UserNameChanged and OnLinkedDisplayNameChanged fire whenever the stored
        /// values differ from the current ones.
        /// </summary>
        public virtual void Deserialize(SerializationInfo info, StreamingContext context)
        {
            UserName = Tools.GetValue(info, serUserName, UserName);
            LinkedDisplayName = Tools.GetValue(info, serLinkedDisplayName, LinkedDisplayName);
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            Serialize(info, context);
        }

        #region ISheetComponent

        public string UserName
        {
            get { return lblHeader.Text; }
            set
            {
                // Assigning the same text is ignored, so UserNameChanged fires only on a real
                // rename.
                if (lblHeader.Text == value)
                {
                    return;
                }
                lblHeader.Text = value;
                UserNameChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler UserNameChanged;

        /// <summary>
        /// Hides Control.Enter with an event whose sender is this component; OnEnter raises both
        /// events.
        /// </summary>
        public new event EventHandler Enter;

        public event EventHandler DeleteRequested;

        public event EventHandler ToolItemsUpdated;

        public event EventHandler RebuildDynamicMenuRequested;

        public bool IsActive { get; set; }

        public bool ComponentVisible
        {
            get { return Visible; }
            set { Visible = value; }
        }

        public virtual ToolStripItem[] GetDynamicMenu()
        {
            // Base components contribute no menu or toolbar items and return an empty array, not
            // null.
            return new ToolStripItem[0];
        }

        public virtual ToolStripItem[] GetDynamicToolBar()
        {
            return new ToolStripItem[0];
        }

        /// <summary>
        /// Updates nothing itself; it only raises RebuildDynamicMenuRequested so that listeners
        /// rebuild the menu.
        /// </summary>
        public void UpdateDynamicMenuStatus()
        {
            RebuildDynamicMenuRequested?.Invoke(this, EventArgs.Empty);
        }

        public void UpdateDynamicToolBarStatus()
        {
            ToolItemsUpdated?.Invoke(this, EventArgs.Empty);
        }

        public virtual void PostLoad()
        {
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            Enter?.Invoke(this, e);
        }

        #endregion

        #region Header buttons

        public event EventHandler MaximizeRequested;

        public event EventHandler RestoreRequested;

        public event EventHandler CloseRequested;

        public event DragEventHandler ComponentDragEnter;

        public event DragEventHandler ComponentDragOver;

        public event DragEventHandler ComponentDragDrop;

        public event EventHandler ComponentDragLeave;

        public bool MaximizeEnabled
        {
            get { return lblHeader.EnableMaximizeButton; }
            set { lblHeader.EnableMaximizeButton = value; }
        }

        public bool MaximizeVisible
        {
            get { return lblHeader.ShowMaximizeButton; }
            set { lblHeader.ShowMaximizeButton = value; }
        }

        public void Maximize()
        {
            lblHeader.Maximize(this, EventArgs.Empty);
        }

        public void Restore()
        {
            lblHeader.Restore(this, EventArgs.Empty);
        }

        public bool CloseEnabled
        {
            get { return lblHeader.EnableCloseButton; }
            set { lblHeader.EnableCloseButton = value; }
        }

        public bool CloseVisible
        {
            get { return lblHeader.ShowCloseButton; }
            set { lblHeader.ShowCloseButton = value; }
        }

        public void Close()
        {
            lblHeader.Close(this, EventArgs.Empty);
        }

        #endregion
    }
}
