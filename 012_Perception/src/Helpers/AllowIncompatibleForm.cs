/*
 * Shows a warning banner when the command line contains /AllowIncompatible. Startup creates a
 * single top-most, click-through window shaped as the outline of the text "!! AllowIncompatible
 * !!", placed at the bottom centre of the primary screen. Its timer runs only while the window
 * handle exists. Each tick nudges opacity up or down between tickMin and tickMax, and the back
 * colour steps through a rainbow palette each time the opacity bottoms out.
 */
using System.Threading;
using System.Windows.Forms;
using System;
using System.Management;

namespace Perception.Helpers
{
    internal class AllowIncompatibleForm : Form
    {
        /// <summary>
        /// Holds the only instance created by Startup, so the form stays referenced for the life of
        /// the process.
        /// </summary>
        private static AllowIncompatibleForm s_form;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer timer1;

        internal static void Startup()
        {
            // Matches the switch anywhere in the raw command line, ignoring case, so it also
            // matches when it is part of a longer argument.
            if (System.Environment.CommandLine.ToUpper().IndexOf(@"/AllowIncompatible", StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                s_form = new AllowIncompatibleForm();
                s_form.Show();
            }
        }

        /// <summary>
        /// Palette walked forwards and then backwards by NextColor; currentColor starts at 0, which
        /// is Red.
        /// </summary>
        System.Drawing.Color[] colors = new System.Drawing.Color[] 
        { 
        System.Drawing.Color.Red, System.Drawing.Color.Orange, System.Drawing.Color.Yellow, 
        System.Drawing.Color.Green, System.Drawing.Color.Blue, System.Drawing.Color.Indigo, System.Drawing.Color.Violet 
        };
        int currentColor;
        int colorIncrement = 1;
        /// <summary>
        /// Opacity change per timer tick; its sign flips at each bound, which sets the direction of
        /// the fade.
        /// </summary>
        float tickValue = 0.005f;         
        float tickMin = 0.1f;             
        float tickMax = 0.4f;

        /// <summary>
        /// Creates a new AllowIncompatible form
        /// </summary>
        public AllowIncompatibleForm()
        {
            InitializeComponent();
            StartPosition = FormStartPosition.Manual;
            TopMost = true;

            CreatePathAndSizeWindow();

            BackColor = colors[currentColor];

            ShowInTaskbar = false;
            // Disabled so the banner never takes input; together with the transparent extended
            // style, clicks reach the windows beneath.
            this.Enabled = false;         
        }

        /// <summary>
        /// Creates a graphical path to set the shape of the window.
        /// </summary>
        void CreatePathAndSizeWindow()
        {
            // Starts halfway between the bounds: (0.4 + 0.1) / 2 = 0.25.
            Opacity = (tickMax + tickMin) / 2;         
            System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath(System.Drawing.Drawing2D.FillMode.Alternate);

            graphicsPath.AddString("!! AllowIncompatible !!",                         
                new System.Drawing.FontFamily("Verdana"),                 
                1,           
                120f,
                new System.Drawing.Point(0, 0),
                System.Drawing.StringFormat.GenericDefault);

            // The region clips the window to the glyph outlines, so only the letters show in
            // BackColor and the rest is see-through.
            System.Drawing.Region windowRegion = new System.Drawing.Region(graphicsPath);
            Region = windowRegion;

            // The window is the text bounds scaled by 1.05 in width and 1.5 in height; Top puts
            // its bottom edge on the bottom of the primary screen, and Left centres it
            // horizontally.
            Width = (int)(graphicsPath.GetBounds().Width * 1.05);     
            Height = (int)(graphicsPath.GetBounds().Height * 1.5);
            Top = Screen.PrimaryScreen.Bounds.Height - Height;
            Left = (Screen.PrimaryScreen.Bounds.Width - Width) / 2;       
        }

        protected override CreateParams CreateParams
        {
            get
            {
                //http://msdn.microsoft.com/library/windows/desktop/ff700543(v=vs.85).aspx                                                         
                CreateParams createParams = base.CreateParams;
                createParams.ExStyle |= 0x80000 | 0x00020 | 0x00080;           //WS_EX_LAYERED, WS_EX_TRANSPARENT (right thru mouse), WS_EX_TOOLWINDOW
                return createParams;
            }
        }

        /// <summary>
        /// Starts the form's timer.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            // The timer runs only while a window handle exists, so it never ticks for a form with
            // no handle.
            timer1.Enabled = true;
            base.OnHandleCreated(e);
        }

        /// <summary>
        /// Stops the form's timer.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            timer1.Enabled = false;
            base.OnHandleDestroyed(e);
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            UpdateOpacity();
        }

        /// <summary>
        /// Updates the form's opacity level.
        /// </summary>
        void UpdateOpacity()
        {
            // With a 500 ms interval and a 0.005 step, opacity climbs from 0.25 to 0.4 in 30 ticks
            // (15 s), then falls to 0.1 in 60 ticks (30 s), and repeats.
            double newOpacity = Opacity;
            newOpacity = newOpacity + tickValue;         

            // Only the lower bound changes colour, so the colour changes once per full fade cycle,
            // while the window is at its most transparent.
            if (newOpacity < tickMin)
            {
                newOpacity = tickMin;
                tickValue = -tickValue;         
                NextColor();
            }

            if (newOpacity > tickMax)
            {
                newOpacity = tickMax;
                tickValue = -tickValue;
            }

            Opacity = newOpacity;         
        }

        /// <summary>
        /// Changes the form's back color.
        /// </summary>
        void NextColor()
        {
            // Bounces between the ends of the palette: indices run 0, 1, …, 6, 5, …, 0, 1, with
            // the increment flipping on reaching 6 or 0.
            currentColor = currentColor + colorIncrement;         
            if (currentColor == 0 || currentColor == colors.Length - 1)         
                colorIncrement = -colorIncrement;

            BackColor = colors[currentColor];         
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Interval = 500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // AllowIncompatibleForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Name = "AllowIncompatibleForm";
            this.Text = "AllowIncompatibleForm";
            this.ResumeLayout(false);

        }
    }
}
