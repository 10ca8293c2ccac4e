using Perception.Core.ExtensionMethods;

namespace Perception.Sheets.HPHV.Formulas
{
	public partial class MainMenu : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components;

		private Perception.Controls.Extended_Controls.GradientPanel menuPanel;
		private System.Windows.Forms.ToolTip toolTip1;

		private HPHVSetup _HPHVSetup;
		internal HPHVSetup HPHVSetup
		{
			get { return _HPHVSetup; }
		}

		private ExperimentNameControl experimentNameControl1;
		private SimpleAcquisitionControl simpleAcquisitionControl1;

		private DigitizerControl digitizerControl1;
		private System.Windows.Forms.SplitContainer splitContainer1;

		private System.Windows.Forms.Timer timer1;

		private HPHVTabbedUserkeyContainer hphvTabbedUserkeyContainer1;

		public delegate void OnBooleanValueChangedEventHandler(bool bValue);

		private const int KEYS_PER_ROW = 3;
		private const int KEYS_SIZE = 51;
		private const int KEYS_SPACING = 9;
		private const int KEYS_MIN_SPLITTERDISTANCE = 380;

		private int _splitterDistance1 = -1;

		public MainMenu()
		{
			InitializeComponent();

			this.menuPanel.GradientColor1 = Perception.Common.Helpers.ColorHelper.SELDAVIK_NAVY_BLUE;
			this.menuPanel.GradientColor2 = Perception.Common.Helpers.ColorHelper.SELDAVIK_MACHINE_BLUE;
			this.menuPanel.BorderColor = Perception.Common.Helpers.ColorHelper.SELDAVIK_DARK_BLUE;
			this.menuPanel.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;

			hphvTabbedUserkeyContainer1.SetParent(this);
		}

		internal void SetSetup(HPHVSetup hphvSetup)
		{
			_HPHVSetup = hphvSetup;
			digitizerControl1.SetSetup(hphvSetup);
			hphvTabbedUserkeyContainer1.SetSetup(hphvSetup);
		}

		internal void AcquisitionStateChanged(object sender, int Running, int OneShot, int Stopping, int Paused, int Idle)
		{
			this.InvokeOnUI(() => DoAcquisitionStateChanged(sender, Running, OneShot, Stopping, Paused, Idle));
		}

		private void DoAcquisitionStateChanged(object sender, int Running, int OneShot, int Stopping, int Paused, int Idle)
		{
			this.experimentNameControl1.AcquisitionStateChanged(sender, Running, OneShot, Stopping, Paused, Idle);
		}

		internal void Initialize(Perception.IProgram iProgram)
		{
			simpleAcquisitionControl1.Initialize(iProgram);
			this.hphvTabbedUserkeyContainer1.Initialize(iProgram);
		}


		internal void LoadFromXml(System.Xml.XmlNode xmlNode)
		{
			System.Xml.XmlNode xmlMainMenuNode = Perception.XmlTools.XmlHelper.GetNode(xmlNode, "MainMenu");

			if (xmlMainMenuNode != null)
			{
				digitizerControl1.LoadFromXml(xmlMainMenuNode);
				hphvTabbedUserkeyContainer1.LoadFromXml(xmlMainMenuNode);
				LoadSplitContainerFromXml(xmlMainMenuNode);
			}
		}

		private void LoadSplitContainerFromXml(System.Xml.XmlNode xmlNode)
		{
			_splitterDistance1 = Perception.XmlTools.XmlHelper.GetElement(xmlNode, "SplitterDistance1", this.splitContainer1.SplitterDistance);
			timer1.Enabled = true;
		}

		internal void SaveToXml(System.Xml.XmlDocument xmlDoc, System.Xml.XmlNode xmlNode)
		{
			System.Xml.XmlNode xmlMainMenuNode = Perception.XmlTools.XmlHelper.CreateNode(xmlDoc, xmlNode, "MainMenu");

			digitizerControl1.SaveToXml(xmlDoc, xmlMainMenuNode);
			hphvTabbedUserkeyContainer1.SaveToXml(xmlDoc, xmlMainMenuNode);

			SaveSplitContainerToXml(xmlDoc, xmlMainMenuNode);
		}

		internal void SetUserkeyPanelSize()
		{
			int keyCount = hphvTabbedUserkeyContainer1.NumberOfUserKeys();
			int rows = keyCount / KEYS_PER_ROW;
			if ((keyCount % KEYS_PER_ROW) != 0)
				rows ++;

			int height = (rows + 2) * (KEYS_SIZE + KEYS_SPACING);
			int splitterDistance1 = this.splitContainer1.Height - height;

			if (splitterDistance1 < KEYS_MIN_SPLITTERDISTANCE)
				splitterDistance1 = KEYS_MIN_SPLITTERDISTANCE;

			this.splitContainer1.SplitterDistance = splitterDistance1;
		}

		private bool SaveSplitContainerToXml(System.Xml.XmlDocument xmlDoc, System.Xml.XmlNode xmlParent)
		{
			if (this.splitContainer1.SplitterDistance != 0)
				Perception.XmlTools.XmlHelper.CreateAndFillElement(xmlDoc, xmlParent, "SplitterDistance1", this.splitContainer1.SplitterDistance);
			return true;
		}

		internal void SetSplitContainer()
		{
			if (_splitterDistance1 > 0)
				splitContainer1.SplitterDistance = _splitterDistance1;
		}

		private void timer1_Tick(object sender, System.EventArgs e)
		{
			timer1.Enabled = false;
			SetSplitContainer();
		}

		private void MainMenu_Load(object sender, System.EventArgs e)
		{
			this.SetSplitContainer();
		}


		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainMenu));
			this.menuPanel = new Perception.Controls.Extended_Controls.GradientPanel();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.experimentNameControl1 = new ExperimentNameControl();
			this.digitizerControl1 = new DigitizerControl();
			this.simpleAcquisitionControl1 = new SimpleAcquisitionControl();
			this.hphvTabbedUserkeyContainer1 = new HPHVTabbedUserkeyContainer();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.menuPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.SuspendLayout();
			// 
			// menuPanel
			// 
			this.menuPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(27)))), ((int)(((byte)(50)))), ((int)(((byte)(95)))));
			this.menuPanel.Controls.Add(this.splitContainer1);
			resources.ApplyResources(this.menuPanel, "menuPanel");
			this.menuPanel.GradientColor1 = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(137)))), ((int)(((byte)(201)))));
			this.menuPanel.GradientColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(43)))), ((int)(((byte)(101)))), ((int)(((byte)(149)))));
			this.menuPanel.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.menuPanel.Name = "menuPanel";
			// 
			// splitContainer1
			// 
			this.splitContainer1.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.splitContainer1, "splitContainer1");
			this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.experimentNameControl1);
			this.splitContainer1.Panel1.Controls.Add(this.digitizerControl1);
			this.splitContainer1.Panel1.Controls.Add(this.simpleAcquisitionControl1);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.hphvTabbedUserkeyContainer1);
			// 
			// experimentNameControl1
			// 
			this.experimentNameControl1.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.experimentNameControl1, "experimentNameControl1");
			this.experimentNameControl1.Name = "experimentNameControl1";
			// 
			// digitizerControl1
			// 
			this.digitizerControl1.AllowSpanEdit = true;
			this.digitizerControl1.BackColor = System.Drawing.Color.Transparent;
			this.digitizerControl1.ChannelNameI1 = "";
			this.digitizerControl1.ChannelNameI2 = "";
			this.digitizerControl1.ChannelNameI3 = "";
			this.digitizerControl1.ChannelNameU1 = "";
			this.digitizerControl1.ChannelNameU2 = "";
			this.digitizerControl1.ChannelNameU3 = "";
			resources.ApplyResources(this.digitizerControl1, "digitizerControl1");
			this.digitizerControl1.Name = "digitizerControl1";
			this.digitizerControl1.ShowCurrentSpan = true;
			this.digitizerControl1.SpanChangeDuringRecordingAllowed = true;
			// 
			// simpleAcquisitionControl1
			// 
			this.simpleAcquisitionControl1.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.simpleAcquisitionControl1, "simpleAcquisitionControl1");
			this.simpleAcquisitionControl1.Name = "simpleAcquisitionControl1";
			// 
			// hphvTabbedUserkeyContainer1
			// 
			this.hphvTabbedUserkeyContainer1.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.hphvTabbedUserkeyContainer1, "hphvTabbedUserkeyContainer1");
			this.hphvTabbedUserkeyContainer1.Name = "hphvTabbedUserkeyContainer1";
			// 
			// timer1
			// 
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// MainMenu
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.menuPanel);
			this.Name = "MainMenu";
			this.Load += new System.EventHandler(this.MainMenu_Load);
			this.menuPanel.ResumeLayout(false);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
			this.splitContainer1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
