namespace Perception.DXperience.UserControls
{
    using System.ComponentModel;
    using System.Windows.Forms;
    
    /// <summary>
    /// A User Control that wraps the Cursor Navigation User Control.  This user control is used as the 
    /// DXperienceComponent object on a DockingPane (0th) and is the control sent to the DX Menu item
    /// </summary>
    internal class CursorNavigationKeysControl : UserControl
    {

        #region Constructor
        /// <summary>
        /// Constructor: create and initialize the control
        /// </summary>
        public CursorNavigationKeysControl()
        {
            // InitializeComponent sets the wrapped navigation control's starting level, step size
            // and X position, which are given as strings. Size and placement come from the
            // resource file.
            InitializeComponent();
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CursorNavigationKeysControl));
            this.cursorNavigationControl1 = new Perception.UserKeys.CursorNavigationControl();
            this.SuspendLayout();
            // 
            // cursorNavigationControl1
            // 
            resources.ApplyResources(this.cursorNavigationControl1, "cursorNavigationControl1");
            this.cursorNavigationControl1.LevelCrossingLevel = "0";
            this.cursorNavigationControl1.LevelCrossingType = Perception.WavCalc.CrossingType.CROSSINGTYPE_POSITIVE_UP;
            this.cursorNavigationControl1.Name = "cursorNavigationControl1";
            this.cursorNavigationControl1.StepSize = "10m";
            this.cursorNavigationControl1.Xposition = "0";
            // 
            // CursorNavigationKeysControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.cursorNavigationControl1);
            this.Name = "CursorNavigationKeysControl";
            this.ResumeLayout(false);

        }
        private Perception.UserKeys.CursorNavigationControl cursorNavigationControl1;
        #endregion
       

    }
}
