/*
 * A control that pairs a DataSourceSelector with a label for the signal name. When the inner
 * selector reports a selection, it raises its own DataSourceChanged event through InvokeOnUI, with
 * this control as the sender, so owners subscribe here and not to the inner selector.
 */
using System;
using System.Windows.Forms;
using Perception.EngineCommon;
using Perception.Common;
using Perception.NavigatorTrees;
using Perception.Core.ExtensionMethods;

namespace Perception.Sheets.HPHV.Formulas
{
    public class UserDatasourceSelector : UserControl
    {
        #region Delegate stuff
        public event EventHandler DataSourceChanged;
        private delegate void DelegateChanged(object sender, EventArgs e);
        #endregion
        /// <summary>
        /// Reads and writes the label text directly; no other state backs it.
        /// </summary>
        public string SignalName
        {
            get { return lblSignal.Text; }
            set { lblSignal.Text = value; }
        }

        public UserDatasourceSelector()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Wired up in InitializeComponent. The inner selector's sender and event arguments are
        /// dropped and replaced by this control and new EventArgs.
        /// </summary>
        private void dataSourceSelector1_DataSourceSelected(object sender, System.EventArgs e)
        {
            this.InvokeOnUI(delegate { DoDataSourceChanged(); });
        }
        /// <summary>
        /// Raises nothing when no handler is subscribed.
        /// </summary>
        private void DoDataSourceChanged()
        {
            if (DataSourceChanged != null)
                DataSourceChanged(this, new EventArgs());
        }
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserDatasourceSelector));
            this.lblSignal = new System.Windows.Forms.Label();
            this.dataSourceSelector1 = new Perception.NavigatorTrees.DataSourceSelector();
            this.SuspendLayout();
            // 
            // lblSignal
            // 
            this.lblSignal.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(154)))), ((int)(((byte)(170)))), ((int)(((byte)(183)))));
            resources.ApplyResources(this.lblSignal, "lblSignal");
            this.lblSignal.Name = "lblSignal";
            // 
            // dataSourceSelector1
            // 
            resources.ApplyResources(this.dataSourceSelector1, "dataSourceSelector1");
            this.dataSourceSelector1.BlockSearchResultListOnNumericalInput = true;
            this.dataSourceSelector1.Name = "dataSourceSelector1";
            this.dataSourceSelector1.DataSourceSelected += new System.EventHandler(this.dataSourceSelector1_DataSourceSelected);
            // 
            // UserDatasourceSelector
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblSignal);
            this.Controls.Add(this.dataSourceSelector1);
            this.Name = "UserDatasourceSelector";
            this.ResumeLayout(false);

        }
        #endregion

        #region Midnight code
        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.Label lblSignal;
        internal Perception.NavigatorTrees.DataSourceSelector dataSourceSelector1;
        #endregion
    }
}
