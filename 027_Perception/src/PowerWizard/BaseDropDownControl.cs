using System;
using System.Drawing;
using System.Windows.Forms;

namespace Perception.PowerWizard
{
    /// <summary>
    /// Base of the setup panels that drop down from a button or a place on their owner (properties,
    /// display, meter and setpoint setups). The panel is hosted in a tool strip drop-down that closes
    /// when the user clicks elsewhere, unless the close-allowed callback given at showing says no.
    /// InitSettings reloads the panel each time it is shown.
    /// </summary>
    internal class BaseDropDownControl : UserControl
    {
        private ToolStripDropDown _dropDown;
        private Func<bool> _closeAllowed;

        /// <summary>
        /// Loads the panel from its setup; called before each showing.
        /// </summary>
        protected virtual void InitSettings()
        {
        }

        /// <summary>
        /// Shows the panel below anchor.
        /// </summary>
        internal static void ShowDropDownControl(BaseDropDownControl dropDownControl, Control owner, Control anchor, Func<bool> closeAllowed = null)
        {
            if (dropDownControl == null || owner == null || anchor == null)
            {
                return;
            }

            Point location = owner.PointToClient(anchor.PointToScreen(new Point(0, anchor.Height)));
            ShowDropDownControl(dropDownControl, owner, location, closeAllowed);
        }

        /// <summary>
        /// Shows the panel at location, in owner's client coordinates. An open panel stays open and
        /// is reloaded.
        /// </summary>
        internal static void ShowDropDownControl(BaseDropDownControl dropDownControl, Control owner, Point location, Func<bool> closeAllowed)
        {
            if (dropDownControl == null || owner == null || dropDownControl.IsDisposed)
            {
                return;
            }

            dropDownControl._closeAllowed = closeAllowed;
            dropDownControl.InitSettings();

            ToolStripDropDown dropDown = dropDownControl.GetDropDown();
            if (!dropDown.Visible)
            {
                dropDown.Show(owner, location);
            }
        }

        /// <summary>
        /// Closes the panel; unless force is set, only when its close-allowed callback agrees.
        /// </summary>
        internal static void HideDropDownControl(BaseDropDownControl dropDownControl, bool force)
        {
            ToolStripDropDown dropDown = dropDownControl?._dropDown;
            if (dropDown == null || !dropDown.Visible)
            {
                return;
            }

            if (!force && dropDownControl._closeAllowed != null && !dropDownControl._closeAllowed())
            {
                return;
            }

            dropDownControl._closeAllowed = null;
            dropDown.Close(ToolStripDropDownCloseReason.CloseCalled);
        }

        /// <summary>
        /// True while the panel is shown.
        /// </summary>
        internal bool DroppedDown => _dropDown != null && _dropDown.Visible;

        private ToolStripDropDown GetDropDown()
        {
            if (_dropDown == null)
            {
                ToolStripControlHost host = new ToolStripControlHost(this)
                {
                    AutoSize = false,
                    Margin = Padding.Empty,
                    Padding = Padding.Empty,
                    Size = Size
                };

                _dropDown = new ToolStripDropDown
                {
                    AutoSize = true,
                    Padding = Padding.Empty
                };
                _dropDown.Items.Add(host);
                _dropDown.Closing += OnDropDownClosing;
                Disposed += (sender, e) => _dropDown.Dispose();
            }
            return _dropDown;
        }

        private void OnDropDownClosing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            if (e.CloseReason != ToolStripDropDownCloseReason.CloseCalled && _closeAllowed != null && !_closeAllowed())
            {
                e.Cancel = true;
            }
        }
    }
}
