/*
 * Base user control for entry panels: a collapsible split container whose first panel holds a
 * title label and a picture box, and whose second panel is left for derived content. Each settings
 * property stores its value and then calls UpdateUI, which by default only calls UpdatePicture, so
 * derived classes redraw by overriding these hooks. The constructor builds the controls before it
 * calls InitSupportItems. Splitter moves in the inner container are raised again as this control's
 * SplitterMoved unless suppression is switched on.
 */
using System.Windows.Forms;
using System.Drawing;

using Perception.Controls;

namespace Perception.Sheets.HPHV.Formulas
{
    public class BaseEntryForm : UserControl, IBaseEntryForm
    {
        /// <summary>
        /// While true, splitter moves are not forwarded to SplitterMoved, and it stays set until
        /// SupressSplitterMovedEvent(false) is called.
        /// </summary>
        protected bool _suppressSplitterMoved=false;

        private System.ComponentModel.IContainer components;
        private Label lblTitle;
        protected internal DoubleBufferedCollapsableSplitContainer splitContainer;
        protected internal PictureBox pictureBox1;

        public event SplitterEventHandler SplitterMoved;
        

        /// <summary>
        /// InitializeComponent must run first so that overrides of InitSupportItems find the
        /// controls; such an override runs before any derived constructor body.
        /// </summary>
        public BaseEntryForm()
        {            
            InitializeComponent();
            InitSupportItems();
            BackColor = Common.Helpers.ColorHelper.SELDAVIK_LIGHT_BLUE;
        }

        #region Accessors
        public int SplitterDistance
        {
            get { return splitContainer.SplitterDistance; }
            set { splitContainer.SplitterDistance = value; }
        }
        public void SupressSplitterMovedEvent(bool supress)
        { 
			_suppressSplitterMoved = supress;		
		}

        public string Title
        {
            get { return lblTitle.Text; }
            set { lblTitle.Text = value; }
        }

        /// <summary>
        /// Each setter below calls UpdateUI even when the value is unchanged, so every assignment
        /// leads to a picture refresh in derived classes.
        /// </summary>
        protected bool _bTreePhaseSupported = true;
        public bool ThreePhaseSupported
        {
            get { return _bTreePhaseSupported; }
            set { _bTreePhaseSupported = value; UpdateUI();}
        }

        protected bool _bTravelSupported = true;
        public bool TravelSupported
        {
            get { return _bTravelSupported; }
            set { _bTravelSupported = value;  UpdateUI(); }
        }

        protected bool _bOpenCloseSignalsSupport = true;
        public bool OpenCloseSignalsSupport
        {
            get { return _bOpenCloseSignalsSupport; }
            set { _bOpenCloseSignalsSupport = value;  UpdateUI(); }
        }
        protected bool _bFrequencySupported = true;
        public bool FrequencySupported
        {
            get { return _bFrequencySupported; }
            set { _bFrequencySupported = value;  UpdateUI(); }
        }

        protected bool _bUseTravelSignal = false;
        public bool UseTravelSignal
        {
            get { return _bUseTravelSignal; }
            set { _bUseTravelSignal = value; UpdateUI(); }
        }

        protected bool _bUseOpenCloseControllingSignal = true;
        public bool UseOpenCloseControllingSignal
        {
            get { return _bUseOpenCloseControllingSignal; }
            set { _bUseOpenCloseControllingSignal = value; UpdateUI(); }
        }

        protected bool _bThreePhase = true;
        public bool ThreePhase
        {
            get { return _bThreePhase; }
            set { _bThreePhase = value; UpdateUI(); }
        }

        /// <summary>
        /// Held as a whole number, 50 by default.
        /// </summary>
        protected int _dFrequency = 50;
        public int Frequency
        {
            get { return _dFrequency; }
            set { _dFrequency = value; UpdateUI(); }
        }

        #endregion

        #region Virtual methods to be overridden by derived classes
        /// <summary>
        /// Overrides should call this base method or UpdatePicture themselves, or the picture stops
        /// following property changes.
        /// </summary>
        internal virtual void UpdateUI()
        {
            UpdatePicture();
        }

        internal virtual void UpdatePicture()
        {
           
        }

        internal virtual void InitSupportItems()
        { }
        
        #endregion
    
        #region Event handler
        /// <summary>
        /// Raises the event with this control as sender, not the inner split container.
        /// </summary>
        private void SplitContainer_SplitterMoved(object sender, SplitterEventArgs e)
        {
            if (!_suppressSplitterMoved)
                SplitterMoved?.Invoke(this, e);
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseEntryForm));
            this.lblTitle = new Label();
            this.splitContainer = new DoubleBufferedCollapsableSplitContainer();
            this.pictureBox1 = new PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.BackColor = Color.Beige;
            resources.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.Name = "lblTitle";
            // 
            // splitContainer
            // 
            this.splitContainer.Collapsable = true;
            resources.ApplyResources(this.splitContainer, "splitContainer");
            this.splitContainer.FixedPanel = FixedPanel.Panel1;
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.BackColor = Color.Beige;
            this.splitContainer.Panel1.Controls.Add(this.lblTitle);
            this.splitContainer.Panel1.Controls.Add(this.pictureBox1);
            // 
            // splitContainer.Panel2
            // 
            resources.ApplyResources(this.splitContainer.Panel2, "splitContainer.Panel2");
            this.splitContainer.SplitterMoved += new SplitterEventHandler(this.SplitContainer_SplitterMoved);
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = Color.White;
            this.pictureBox1.BorderStyle = BorderStyle.FixedSingle;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // BaseEntryForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer);
            this.Name = "BaseEntryForm";
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
