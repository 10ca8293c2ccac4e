/*
 * Draws a thin separator strip with a light outline and two darker lines along its bottom edge,
 * plus a grabber image centred at the bottom that switches between an up and a down state.
 * Clicking the grabber flips UpStatus, shows the highlighted image for the new state and raises
 * OnUpDown; hovering and leaving switch between the highlighted and plain images. BorderRight
 * narrows both the painted area and the width the grabber is centred in.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Perception.Sheets.MU.Properties;

namespace Perception.Sheets.MU
{
    public partial class SplitterControl: UserControl
    {
        private const string COLOR1 = "#e3e3e3";
        private const string COLOR2 = "#a0a0a0";
        private const string COLOR3 = "#696969";


        private Color _upperLineColor = ColorTranslator.FromHtml(COLOR1);
        private Color _bottomLineColor1 = ColorTranslator.FromHtml(COLOR2);
        private Color _bottomLineColor2 = ColorTranslator.FromHtml(COLOR3);
        private int _borderRight = 0;
        private bool _upStatus = true;

        public event EventHandler OnUpDown;

        /// <summary>
        /// Setting this only swaps the grabber image; OnUpDown is raised by a click alone.
        /// </summary>
        public bool UpStatus
        {
            get { return _upStatus; }
            set
            {
                _upStatus = value;
                UpdateUI();
            }
        }

        /// <summary>
        /// The default strings match the initial field values, so the designer treats unchanged
        /// colours as defaults.
        /// </summary>
        [System.ComponentModel.DefaultValue(typeof(Color), COLOR1)]
        public Color UpperLineColor
        {
            get { return _upperLineColor; }
            set
            {
                _upperLineColor = value;
                Invalidate();
            }
        }

        [System.ComponentModel.DefaultValue(typeof(Color), COLOR2)]
        public Color BottomLineColor1
        {
            get { return _bottomLineColor1; }
            set
            {
                _bottomLineColor1 = value;
                Invalidate();
            }
        }

        [System.ComponentModel.DefaultValue(typeof(Color), COLOR3)]
        public Color BottomLineColor2
        {
            get { return _bottomLineColor2; }
            set
            {
                _bottomLineColor2 = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Pixels left unpainted at the right edge. Setting it only repaints; the grabber moves
        /// left by half this amount at the next resize.
        /// </summary>
        [System.ComponentModel.DefaultValue(typeof(int), "0")]
        public int BorderRight
        {
            get { return _borderRight; }
            set
            { _borderRight = value;
                Invalidate();
            }
        }

        public SplitterControl()
        {
            InitializeComponent();
            DoubleBuffered = true;
            // User painting through an off-screen buffer, with ResizeRedraw, repaints the whole
            // control on each resize so the lines follow the new width and height.
            SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        #region" Protected / Private "

        private void UpdateUI()
        {
            if (_upStatus)
            { picGrabber.Image = Resources.GrapUp; }
            else
            {  picGrabber.Image = Resources.GrapDown; }
        }

        private void SplitterControl_Paint(object sender, PaintEventArgs e)
        {
            // Example: Width 625, Height 18, BorderRight 0 gives w = 625; the outline covers x
            // 0..624 and y 0..17, then the lines at y 16 and y 17 draw over its bottom edge.
            int w = (Width - _borderRight);
            Rectangle upper = new Rectangle(0, 0, w -1, Height-1);
            using (Pen p1 = new Pen(_upperLineColor))
            { e.Graphics.DrawRectangle(p1, upper); }


            Point bottom1 = new Point(0, Height - 2);
            Point bottom2 = new Point(w - 1, Height - 2);
            using (Pen p2 = new Pen(_bottomLineColor1))
            { e.Graphics.DrawLine(p2, bottom1, bottom2); }

            Point bottomA1 = new Point(0, Height - 1);
            Point bottomA2 = new Point(w - 1, Height - 1);
            using (Pen p3 = new Pen(_bottomLineColor2))
            { e.Graphics.DrawLine(p3, bottomA1, bottomA2); }

        }

        private void SplitterControl_Resize(object sender, EventArgs e)
        {
            // Example: 625 wide with a 59-pixel grabber gives Left = (625 - 0 - 59) / 2 = 283, and
            // Top = 18 - 7 - 1 = 10 keeps the last pixel row visible below it.
            picGrabber.Left =  (Width - _borderRight - picGrabber.Width) / 2;
            picGrabber.Top = Height - picGrabber.Height - 1;
        }

        private void picGrabber_MouseHover(object sender, EventArgs e)
        {
            HooverAction();
        }

        private void HooverAction()
        {
            if (_upStatus)
            {
                picGrabber.Image = Resources.GrapUpActive;
            }
            else
            {
                picGrabber.Image = Resources.GrapDownActive;
            }
        }

        private void picGrabber_MouseLeave(object sender, EventArgs e)
        {
            LeaveAction();
        }

        private void LeaveAction()
        {
            if (_upStatus)
            {
                picGrabber.Image = Resources.GrapUp;
            }
            else
            {
                picGrabber.Image = Resources.GrapDown;
            }
        }

        /// <summary>
        /// The UpStatus setter first shows the plain image for the new state, then HooverAction
        /// replaces it with the highlighted one because the pointer is still over the grabber. The
        /// event passes the picture box, not this control, as sender.
        /// </summary>
        private void picGrabber_Click(object sender, EventArgs e)
        {
            UpStatus = !_upStatus;
            HooverAction();
            OnUpDown?.Invoke(sender, e);
        }
        #endregion
    }
}
