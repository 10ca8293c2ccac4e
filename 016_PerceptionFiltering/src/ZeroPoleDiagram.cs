/*
 * Draws a pole-zero plot: a circle with dashed axes, poles as red crosses and zeros as blue
 * circles, scaled so that -1 and 1 on each axis reach the circle's edge. Setting Poles or Zeros
 * stores the values and triggers a repaint. Both OnPaint and the export path go through
 * PaintOnCanvas, which recomputes the circle from GraphRectangle and records each marker's pixel
 * position. OnMouseMove hit-tests those recorded positions to show a marker's exact coordinates in
 * a tooltip. GetBitmap, RenderMetafile and SizeInMM re-render into an owned bitmap, temporarily
 * changing GraphRectangle when a fixed report size is set, then restore the client-area layout.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Perception.Core;
using Perception.Core.Conversion;
using Perception.Core.Controls;
using Perception.Components;
using Perception.Interfaces;
using Perception.MathSupport;
using Perception.Core.ExtensionMethods;
using System.Runtime.Serialization;
using System.Drawing.Drawing2D;
using Perception.Core.Diagnostics;

namespace Perception.Filtering
{
    /// <summary>
    /// Provides bitmap and metafile rendering members alongside the on-screen control, so the same
    /// drawing can be placed on a sheet or exported.
    /// </summary>
    public class ZeroPoleDiagram : UserControl, IImage, ISheetComponent, ISerializable, IOfficeImage, IOfficeMetaFile, IOfficeObject
    {
        private IContainer components;
        private ToolTip toolTip1;

        private Rectangle m_GraphRectangle;
        private Rectangle m_CircleRect;

        private Pen m_PenCircle = new Pen(Color.Black);
        private Pen m_PenAxis = new Pen(Color.Black);
        private Pen m_PenPole = new Pen(Color.Red);
        private Pen m_PenZero = new Pen(Color.Blue);

        /// <summary>
        /// Margin in pixels kept on each side between GraphRectangle and the circle.
        /// </summary>
        private int m_nIndent = 10;
        /// <summary>
        /// Recomputed on every paint as the full side length of the circle's square (smaller
        /// GraphRectangle dimension minus both indents), not half of it; the initial 100 is
        /// overwritten before use.
        /// </summary>
        private int m_nRadius = 100;

        private Complex[] m_aPoles;
        private Complex[] m_aZeros;
        /// <summary>
        /// Pixel positions of each pole and zero, filled in while drawing and read by OnMouseMove
        /// for hit-testing; they stay at (0,0) until the first paint after Poles or Zeros is set.
        /// </summary>
        private Point[] m_pPoles;
        private Point[] m_pZeros;
        /// <summary>
        /// Half the marker width: a cross or circle spans 2 × this many pixels.
        /// </summary>
        private int m_nPoleSize = 5;
        private int m_nZeroSize = 5;

        /// <summary>
        /// Render target for exports; replaced on each GetBitmap, so a bitmap returned earlier is
        /// disposed by the next call or by CleanUp.
        /// </summary>
        private Bitmap m_MemImage;

        /// <summary>
        /// Tooltip suppression state: which marker (index and kind) was last shown and how many
        /// mouse moves have passed since.
        /// </summary>
        private bool m_bToolTipShown;
        private bool m_bLastShownWasZero;
        private int nCounter;

        private string m_UserName = "ZeroPoleDiagram";

        private int m_nIndex = -1;

        private bool m_bFixedReportSize;
        private int m_nReportWidth = 600;
        private int m_nReportHeight = 400;

        private bool m_bPrinting;
        private bool m_bDisposed;

        public ZeroPoleDiagram()
        {
            InitializeComponent();

            m_PenCircle.Width = 2;
            m_PenAxis.DashStyle = DashStyle.Dash;
        }

        /// <summary>
        /// Poles
        /// </summary>
        [Description("Poles")]
        [Browsable(false)]
        public Complex[] Poles
        {
            get { return m_aPoles; }

            set
            {
                // Reallocating the point array keeps it the same length as the values, so
                // hit-testing never indexes past it; Invalidate triggers the paint that fills it.
                m_aPoles = value;

                if (value == null)
                {
                    m_pPoles = null;
                }
                else
                {
                    m_pPoles = new Point[m_aPoles.Length];
                }

                Invalidate();
            }
        }

        /// <summary>
        /// Zeros
        /// </summary>
        [Description("Zeros")]
        [Browsable(false)]
        public Complex[] Zeros
        {
            get { return m_aZeros; }

            set
            {
                // Same pairing as Poles: the point array follows the value array's length and is
                // cleared with it.
                m_aZeros = value;

                if (value == null)
                {
                    m_pZeros = null;
                }
                else
                {
                    m_pZeros = new Point[m_aZeros.Length];
                }

                Invalidate();
            }
        }

        /// <summary>
        /// GraphRectangle
        /// </summary>
        internal Rectangle GraphRectangle
        {
            get { return m_GraphRectangle; }
            set { m_GraphRectangle = value; }
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            var g = pe.Graphics;

            // Screen painting always uses the whole client area; exports can substitute a fixed
            // size in PrepareImage.
            m_GraphRectangle = ClientRectangle;

            PaintOnCanvas(g, false);
        }

        /// <summary>
        /// Maps a real-part value to a pixel column: A is half the circle width (integer division
        /// before conversion) and B the centre column. For a circle at Left 10 with Width 283, A =
        /// 141 and B = 152, so scrX(1) = 293, scrX(0) = 152 and scrX(-1) = 11.
        /// </summary>
        private int scrX(double dX)
        {
            double A = m_CircleRect.Width / 2;
            double B = m_CircleRect.Right - A;

            return (int)(A * dX + B);
        }

        /// <summary>
        /// Maps an imaginary-part value to a pixel row: A is the centre row and B is minus half the
        /// height, so positive values move up the screen. With Top 10 and Bottom 293, A = 151 and B
        /// = -141, so scrY(1) = 10 and scrY(-1) = 292.
        /// </summary>
        private int scrY(double dY)
        {
            double A = (m_CircleRect.Top + m_CircleRect.Bottom) / 2;
            double B = m_CircleRect.Top - A;

            return (int)(B * dY + A);
        }

        /// <summary>
        /// The circle size follows the smaller side of GraphRectangle; for the default 320×303
        /// client, m_nRadius = 303 − 20 = 283.
        /// </summary>
        private void PaintOnCanvas(Graphics g, bool bPrinting)
        {
            m_nRadius = m_GraphRectangle.Width;

            if (m_GraphRectangle.Width > m_GraphRectangle.Height)
            {
                m_nRadius = m_GraphRectangle.Height;
            }

            m_nRadius -= 2 * m_nIndent;

            // The third and fourth arguments are width and height; with GraphRectangle at the
            // origin, as OnPaint and PrepareImage set it, the circle fits an m_nRadius square
            // inset by m_nIndent, e.g. (10, 10, 283, 283).
            m_CircleRect =
                new Rectangle(
                    GraphRectangle.Left + m_nIndent,
                    GraphRectangle.Top + m_nIndent,
                    GraphRectangle.Left + m_nRadius,
                    GraphRectangle.Top + m_nRadius);

            m_PenCircle.Width = 2;

            g.DrawEllipse(m_PenCircle, m_CircleRect);

            Brush brush = new SolidBrush(Color.White);
            g.FillEllipse(brush, m_CircleRect);


            // Dashed real and imaginary axes run from -1 to 1, edge to edge through the centre.
            g.DrawLine(m_PenAxis, scrX(-1), scrY(0), scrX(1), scrY(0));
            g.DrawLine(m_PenAxis, scrX(0), scrY(1), scrX(0), scrY(-1));

            // Each marker kind is drawn only when its values are set; drawing also refreshes the
            // stored pixel positions.
            if (m_aPoles != null)
            {
                DrawPoles(g, bPrinting);
            }

            if (m_aZeros != null)
            {
                DrawZeros(g, bPrinting);
            }
        }

        private void DrawPoles(Graphics g, bool bPrinting)
        {
            // Allocates the position array if it is missing, so every pole's position can be
            // recorded.
            if (m_pPoles == null)
            {
                m_pPoles = new Point[m_aPoles.Length];
            }

            Rectangle R;
            int x;
            int y;

            for (int i = 0; i < m_aPoles.Length; ++i)
            {
                x = scrX(m_aPoles[i].Re);
                y = scrY(m_aPoles[i].Im);

                m_pPoles[i].X = x;
                m_pPoles[i].Y = y;
                // Square of side 2 × m_nPoleSize centred on the pole; its two diagonals form the
                // cross.
                R = new Rectangle(x - m_nPoleSize, y - m_nPoleSize, 2 * m_nPoleSize, 2 * m_nPoleSize);

                g.DrawLine(m_PenPole, R.Left, R.Top, R.Right, R.Bottom);
                g.DrawLine(m_PenPole, R.Left, R.Bottom, R.Right, R.Top);
            }
        }

        private void DrawZeros(Graphics g, bool bPrinting)
        {
            if (m_pZeros == null)
            {
                m_pZeros = new Point[m_aZeros.Length];
            }

            Rectangle R;
            int x;
            int y;


            for (int i = 0; i < m_aZeros.Length; ++i)
            {
                x = scrX(m_aZeros[i].Re);
                y = scrY(m_aZeros[i].Im);

                m_pZeros[i].X = x;
                m_pZeros[i].Y = y;
                // Bounding square of side 2 × m_nZeroSize, so each zero is drawn as a circle
                // centred on its point.
                R = new Rectangle(x - m_nZeroSize, y - m_nZeroSize, 2 * m_nZeroSize, 2 * m_nZeroSize);

                g.DrawEllipse(m_PenZero, R);
            }

        }

        /// <summary>
        /// Reads the cursor from Control.MousePosition rather than from e, and tests zeros before
        /// poles, so where a zero and a pole overlap the zero's tooltip is shown.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Returning here also skips the pole loop, so poles get no tooltips while Zeros is
            // null.
            if (m_pZeros == null)
                return;

            // Counts moves since the last tooltip was shown; reset to 0 on each show.
            nCounter++;

            Point pt = PointToClient(Control.MousePosition);

            for (int i = 0; i < m_pZeros.Length; ++i)
            {
                // Hit tolerance uses integer half size: with size 5, 5/2 = 2, so the cursor must
                // be within 1 pixel on each axis.
                if (Math.Abs(pt.X - m_pZeros[i].X) < m_nZeroSize / 2 &&
                    Math.Abs(pt.Y - m_pZeros[i].Y) < m_nZeroSize / 2)
                {
                    // Skips re-showing the same zero's tooltip for moves 1 to 49 after it
                    // appeared, so it is not restarted on every small move; the 50th move shows it
                    // again.
                    if (m_bLastShownWasZero == true &&
                        m_nIndex == i && m_bToolTipShown && nCounter < 50)
                        return;

                    // Shown at the zero's pixel position for 4000 ms, with values rounded to at
                    // most four decimals.
                    toolTip1.Show(
                        string.Format("Re: {0:0.####}, Im: {1:0.####}",
                        m_aZeros[i].Re, m_aZeros[i].Im), this, m_pZeros[i], 4000);

                    m_bToolTipShown = true;

                    m_nIndex = i;
                    m_bLastShownWasZero = true;

                    nCounter = 0;

                    return;
                }
            }

            if (m_pPoles == null)
                return;

            for (int i = 0; i < m_pPoles.Length; ++i)
            {
                if (Math.Abs(pt.X - m_pPoles[i].X) < m_nPoleSize / 2 &&
                    Math.Abs(pt.Y - m_pPoles[i].Y) < m_nPoleSize / 2)
                {
                    // Same suppression as for zeros, with m_bLastShownWasZero false identifying
                    // the last tooltip as a pole's.
                    if (m_bLastShownWasZero == false &&
                        m_nIndex == i && m_bToolTipShown && nCounter < 50)
                        return;

                    toolTip1.Show(
                        string.Format("Re: {0:0.####}, Im: {1:0.####}",
                        m_aPoles[i].Re, m_aPoles[i].Im), this, m_pPoles[i], 4000);

                    m_bToolTipShown = true;

                    m_nIndex = i;
                    m_bLastShownWasZero = false;

                    nCounter = 0;

                    return;
                }
            }
        }

        /// <summary>
        /// Renders into m_MemImage at the export size, then puts GraphRectangle back to the client
        /// area and invalidates so the on-screen view repaints at its own size.
        /// </summary>
        private void PrepareImage(bool bPrinting)
        {
            if (m_bFixedReportSize)
            {
                Rectangle r = new Rectangle(0, 0, m_nReportWidth, m_nReportHeight);
                m_GraphRectangle = r;
            }

            // The try/finally returns m_bPrinting to false even if rendering throws.
            try
            {
                m_bPrinting = bPrinting;
                PreparingImage();
            }
            finally
            {
                m_bPrinting = false;
            }

            m_GraphRectangle = ClientRectangle;
            Invalidate();
        }

        private void PreparingImage()
        {
            // The screen Graphics only supplies the resolution for the new bitmap.
            Graphics g = CreateGraphics();

            // Frees the previous render before allocating, so only one bitmap is held at a time.
            if (m_MemImage != null)
            {
                m_MemImage.Dispose();
                m_MemImage = null;
            }

            m_MemImage = new Bitmap(GraphRectangle.Width, GraphRectangle.Height, g);
            Graphics mg = Graphics.FromImage(m_MemImage);

            using (Brush brush = new SolidBrush(Color.White))
            {
                mg.FillRectangle(brush, GraphRectangle);
            }

            // Rendering failures are logged and swallowed, so callers still receive the
            // white-filled bitmap.
            try
            {
                PaintOnCanvas(mg, true);
            }
            catch (Exception ex)
            {
                DiagnosticsLogger.ReportException(ex);
            }

            mg.Dispose();
            mg = null;
            g.Dispose();
            g = null;
        }

        #region ISheetComponent members

        /// <summary>
        /// DeleteRequested
        /// </summary>
        public event EventHandler DeleteRequested;

        /// <summary>
        /// RebuildDynamicMenuRequested
        /// </summary>
        public event EventHandler RebuildDynamicMenuRequested;

        /// <summary>
        /// ToolItemsUpdated
        /// </summary>
        public event EventHandler ToolItemsUpdated;

        /// <summary>
        /// GetDynamicMenu
        /// </summary>
        public ToolStripItem[] GetDynamicMenu()
        {
            return null;
        }

        /// <summary>
        /// GetDynamicToolBar
        /// </summary>
        public ToolStripItem[] GetDynamicToolBar()
        {
            return null;
        }

        /// <summary>
        /// PostLoad
        /// </summary>
        public void PostLoad()
        {

        }

        /// <summary>
        /// UpdateDynamicMenuStatus
        /// </summary>
        public void UpdateDynamicMenuStatus()
        {

        }

        /// <summary>
        /// UpdateDynamicToolBarStatus
        /// </summary>
        public void UpdateDynamicToolBarStatus()
        {

        }
        #endregion

        #region IComponent members

        /// <summary>
        /// UserName
        /// </summary>
        [Description("User name")]
        [Category("XY-Layout")]
        public string UserName
        {
            get { return m_UserName; }
            set { m_UserName = value; }

        }

        /// <summary>
        /// UserNameChanged
        /// </summary>
        public event EventHandler UserNameChanged;
        #endregion

        #region Interactions with the UI
        /// <summary>
        /// Enter
        /// </summary>
        public new event EventHandler Enter;

        /// <summary>
        /// OnEnter
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            // Calls base first so Control.Enter handlers run before the Enter event declared in
            // this class.
            base.OnEnter(e);

            FireEntered();
        }

        /// <summary>
        /// Raises the Enter declared here, which hides Control.Enter: handlers attached through a
        /// ZeroPoleDiagram reference land on this event, those attached through a Control reference
        /// on the base one.
        /// </summary>
        public void FireEntered()
        {
            this.InvokeOnUI(() =>
            {
                if (Enter != null)
                {
                    Enter(this, EventArgs.Empty);
                }
            });
        }
        #endregion

        /// <summary>
        /// On WM_MOUSEACTIVATE, after default handling, takes focus if not already focused, so a
        /// click on the control leads to OnEnter and the Enter event.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);

            const int WM_MOUSEACTIVATE = 0x0021;

            if (m.Msg == WM_MOUSEACTIVATE)
            {
                if (!Focused)
                    Focus();
            }
        }

        /// <summary>
        /// IsActive
        /// </summary>
        bool ISheetComponent.IsActive { get; set; }

        /// <summary>
        /// ComponentVisible
        /// </summary>
        bool ISheetComponent.ComponentVisible { get; set; }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {

        }

        /// <summary>
        /// GetBitmap
        /// </summary>
        public Bitmap GetBitmap()
        {
            return GetBitmap(false);
        }

        /// <summary>
        /// GetBitmap
        /// </summary>
        public Bitmap GetBitmap(bool bPrinting)
        {
            // Each call re-renders and replaces m_MemImage; the returned bitmap stays owned by
            // this control.
            PrepareImage(bPrinting);

            return m_MemImage;
        }

        /// <summary>
        /// RenderMetafile
        /// </summary>
        public bool RenderMetafile(RectangleF ImageRectangle, Metafile metafile)
        {
            // Renders with the printing flag set, then scales the bitmap into ImageRectangle, read
            // in millimetres because of PageUnit; returns true whenever it completes.
            PrepareImage(true);

            Graphics g = Graphics.FromImage(metafile);
            g.PageUnit = GraphicsUnit.Millimeter;
            g.Clear(Color.White);
            g.DrawImage(m_MemImage, ImageRectangle);
            g.Dispose();

            return true;
        }

        /// <summary>
        /// SizeInMM
        /// </summary>
        public SizeF SizeInMM
        {
            get
            {
                // Reading this property re-renders the bitmap and replaces any earlier one, then
                // converts its pixel size to millimetres using the screen DPI.
                Bitmap bmp = GetBitmap();

                return new SizeF(
                    (float)DPIScaling.ConvertXPixelsToMM(bmp.Width, ScreenInfo.DpiX),
                    (float)DPIScaling.ConvertYPixelsToMM(bmp.Height, ScreenInfo.DpiY)
                    );
            }
        }

        /// <summary>
        /// Type
        /// </summary>
        public OfficeObjectType Type
        {
            get { return OfficeObjectType.Image; }
        }

        /// <summary>
        /// CleanUp
        /// </summary>
        protected void CleanUp()
        {
            // The guard lets CleanUp run more than once without disposing the pens again or
            // touching them after they are set to null.
            if (m_bDisposed)
            {
                return;
            }

            m_PenCircle.Dispose();
            m_PenCircle = null;

            m_PenAxis.Dispose();
            m_PenAxis = null;

            m_PenPole.Dispose();
            m_PenPole = null;

            m_PenZero.Dispose();
            m_PenZero = null;
  
            if (m_MemImage != null)
            {
                m_MemImage.Dispose();
                m_MemImage = null;
            }

            m_bDisposed = true;
        }

        /// <summary>
        /// Dispose
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // CleanUp runs for both values of disposing; the component container, which owns
            // toolTip1, is disposed only when disposing is true.
            CleanUp();

            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// toolTip1 is created inside components so Dispose releases it; AutoScaleMode None keeps
        /// the 320×303 default size from being rescaled.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.toolTip1 = new ToolTip(this.components);
            this.SuspendLayout();
            // 
            // ZeroPoleDiagram
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.None;
            this.Name = "ZeroPoleDiagram";
            this.Size = new Size(320, 303);
            this.ResumeLayout(false);
        }
    }
}
