using System;
using Perception.Core.ExtensionMethods;

namespace Perception.Sheets.HPHV.Formulas
{
	internal partial class HPHV_OperationForm : System.Windows.Forms.UserControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private Perception.IProgram _program;

		private System.Windows.Forms.Control _activeComponent;
		private HPHV_SheetControl _parentHPHVSheetControl;

		internal HPHV_SheetControl ParentHPHVSheetControl
		{
			get { return _parentHPHVSheetControl; }
			set { _parentHPHVSheetControl = value; }
		}
		private bool _bDistroyed = false;

		private MainMenu mainMenu1;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private Perception.CSI.Support.PerceptionDisplay HPHV_Display;
		private HPHV_Table hphV_Table1;

		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.Timer timer2;

		internal HPHV_OperationForm()
		{
			InitializeComponent();
			if (!DesignMode)
			{
				HPHV_Display.pDisplay.TimeDisplay.ReviewType = TimeView.ReviewModeType.Folding;
				HPHV_Display.pDisplay.AcquisitionView = TimeView.AcquisitionView.FoldingSliding;
				hphV_Table1.ParentHPHV_OperatingForm = this;
			}
		}

		protected bool DesignMode
		{
			get
			{
				if (base.DesignMode)
					return true;
				else
					return System.ComponentModel.LicenseManager.UsageMode == System.ComponentModel.LicenseUsageMode.Designtime;
			}
		}

		internal void Initialize(Perception.IProgram iProgram)
		{
			_program = iProgram;
			this.mainMenu1.Initialize(iProgram);
			this.hphV_Table1.Initialize(iProgram);
		}

		internal void Register()
		{

			if (_program == null) return;

			_program.ComponentManager.Add(HPHV_Display.pDisplay);

			hphV_Table1.Register();
		}

		internal void UnRegister()
		{
			if (_program == null) return;

			_program.ComponentManager.Remove(HPHV_Display.pDisplay);

			hphV_Table1.UnRegister();
		}


		internal void AcquisitionStateChanged(object sender, int Running, int OneShot, int Stopping, int Paused, int Idle)
		{
			this.InvokeOnUI(() => DoAcquisitionStateChanged(sender, Running, OneShot, Stopping, Paused, Idle));
		}

		private void DoAcquisitionStateChanged(object sender, int Running, int OneShot, int Stopping, int Paused, int Idle)
		{
			mainMenu1.AcquisitionStateChanged(this, Running, OneShot, Stopping, Paused, Idle);

			var d = HPHV_Display.pDisplay as Perception.Components.IDisplay;
			(d as Perception.Components.IComponentAcquisitionState)?.SetAcquisitionState(Running, OneShot, Stopping, Paused, Idle);
		}

		internal System.Windows.Forms.ToolStripItem[] GetDynamicToolBar()
		{
			if (_activeComponent == null) return null;

			Perception.Components.ISheetComponent component;

			if (_activeComponent is Perception.CSI.Support.PerceptionDisplay)
				component = (_activeComponent as Perception.CSI.Support.PerceptionDisplay).pDisplay as Perception.Components.ISheetComponent;
			else if (_activeComponent is HPHV_Table)
				component = (_activeComponent as HPHV_Table).table1;
			else if (_activeComponent is Perception.Components.ISheetComponent)
				component = _activeComponent as Perception.Components.ISheetComponent;
			else return null;

			return component.GetDynamicToolBar();
		}

		private void ComponentEnter(object sender, EventArgs e)
		{
			_activeComponent = sender as System.Windows.Forms.Control;
			if (_parentHPHVSheetControl != null)
				_parentHPHVSheetControl.OnRebuildDynamicMenuRequested(new EventArgs());
		}

		private void hphV_Table1_Enter(object sender, EventArgs e)
		{
			_activeComponent = hphV_Table1;
			if (_parentHPHVSheetControl != null)
				_parentHPHVSheetControl.OnRebuildDynamicMenuRequested(new EventArgs());
		}

		internal void ConfigureUI(HPHVSetup hPHVSetup, bool resize = false)
		{
			ConfigureDisplay(hPHVSetup);
			this.ConfigureMainMenu(hPHVSetup, resize);
		}

		private void ConfigureMainMenu(HPHVSetup hPHVSetup, bool resize = false)
		{
			mainMenu1.SetSetup(hPHVSetup);
			hphV_Table1.SetSetup(hPHVSetup);

			// if the keys panel is overflow adjust the splitterdistance to show all keys
			if (resize)
				mainMenu1.SetUserkeyPanelSize();
		}

		private void ConfigureDisplay(HPHVSetup hPHVSetup)
		{
			if (!hPHVSetup.CommonSetup.ModifyDisplay)
				return;

			Perception.UserKeys.DisplayHelper.ClearDisplay(HPHV_Display.pDisplay);

			switch (hPHVSetup.CommonSetup.TestType)
			{
				case HPHV_MeasurementType.OCO:
					ConfigureDisplayOCO(hPHVSetup);
					break;

				case HPHV_MeasurementType.NoLoad:
				case HPHV_MeasurementType.SymmetricalPowerFactor:
				case HPHV_MeasurementType.AsymmetricalPowerFactor:
					ConfigureDisplayNoLoad(hPHVSetup);
					break;
			}
		}

		private void ConfigureDisplayNoLoad(HPHVSetup hPHVSetup)
		{
			TimeView.DTrace traceU1 = Perception.UserKeys.DisplayHelper.AddTrace(HPHV_Display.pDisplay, 1, 1, hPHVSetup.HPHVSwitchGearNoLoad.Ucs1);
			if (traceU1 == null)
				return;

			traceU1.TraceProp.ShowZeroLine = true;

			if (!(hPHVSetup.CommonSetup.SinglePhase))
			{
				Helper.AddTraceToPane(Perception.UserKeys.DisplayHelper.AddPane(HPHV_Display.pDisplay, 1), hPHVSetup.HPHVSwitchGearNoLoad.Ucs2, true);
				Helper.AddTraceToPane(Perception.UserKeys.DisplayHelper.AddPane(HPHV_Display.pDisplay, 1), hPHVSetup.HPHVSwitchGearNoLoad.Ucs3, true);
			}

			if (hPHVSetup.CommonSetup.UseTravelSignal)
			{
				Helper.AddTraceToPane(Perception.UserKeys.DisplayHelper.AddPane(HPHV_Display.pDisplay, 1), hPHVSetup.HPHVSwitchGearNoLoad.Travel, true);
			}

			if (hPHVSetup.CommonSetup.UseOpenCloseControllingTravelSignal)
			{
				TimeView.DPane pane = Perception.UserKeys.DisplayHelper.AddPane(HPHV_Display.pDisplay, 1);
				Helper.AddTraceToPane(pane, hPHVSetup.HPHVSwitchGearNoLoad.ItrOpen, true);
				Helper.AddTraceToPane(pane, hPHVSetup.HPHVSwitchGearNoLoad.ItrClose, true);
			}
		}

		private void ConfigureDisplayOCO(HPHVSetup hPHVSetup)
		{
			TimeView.DTrace traceI1 = Perception.UserKeys.DisplayHelper.AddTrace(HPHV_Display.pDisplay, 1, 1, hPHVSetup.HPHVSwitchGearOCO.I1);
			if (traceI1 == null)
				return;

			traceI1.TraceProp.ShowZeroLine = true;

			TimeView.DPane pane;

			if (!(hPHVSetup.CommonSetup.SinglePhase))
			{
				if (hPHVSetup.HPHVSwitchGearOCO.DisplayGroupVoltagesCurrents)
				{
					pane = traceI1.Pane;
					Helper.AddTraceToPane(pane, hPHVSetup.HPHVSwitchGearOCO.I2, true);
					Helper.AddTraceToPane(pane, hPHVSetup.HPHVSwitchGearOCO.I3, true);
				}
				else
				{
					pane = Perception.UserKeys.DisplayHelper.AddPane(HPHV_Display.pDisplay, 1);
					Helper.AddTraceToPane(pane, hPHVSetup.HPHVSwitchGearOCO.I2, true);

					pane = Perception.UserKeys.DisplayHelper.AddPane(HPHV_Display.pDisplay, 1);
					Helper.AddTraceToPane(pane, hPHVSetup.HPHVSwitchGearOCO.I3, true);
				}
			}

			pane = Perception.UserKeys.DisplayHelper.AddPane(HPHV_Display.pDisplay, 1);
			Helper.AddTraceToPane(pane, hPHVSetup.HPHVSwitchGearOCO.U1, true);

			if (!(hPHVSetup.CommonSetup.SinglePhase))
			{
				if (hPHVSetup.HPHVSwitchGearOCO.DisplayGroupVoltagesCurrents)
				{
					Helper.AddTraceToPane(pane, hPHVSetup.HPHVSwitchGearOCO.U2, true);
					Helper.AddTraceToPane(pane, hPHVSetup.HPHVSwitchGearOCO.U3, true);
				}
				else
				{
					pane = Perception.UserKeys.DisplayHelper.AddPane(HPHV_Display.pDisplay, 1);
					Helper.AddTraceToPane(pane, hPHVSetup.HPHVSwitchGearOCO.U2, true);

					pane = Perception.UserKeys.DisplayHelper.AddPane(HPHV_Display.pDisplay, 1);
					Helper.AddTraceToPane(pane, hPHVSetup.HPHVSwitchGearOCO.U3, true);
				}
			}

			if (hPHVSetup.CommonSetup.UseTravelSignal)
			{
				pane = Perception.UserKeys.DisplayHelper.AddPane(HPHV_Display.pDisplay, 1);
				Helper.AddTraceToPane(pane, hPHVSetup.HPHVSwitchGearOCO.Travel, true);
			}

			if (hPHVSetup.CommonSetup.UseOpenCloseControllingTravelSignal)
			{
				pane = Perception.UserKeys.DisplayHelper.AddPane(HPHV_Display.pDisplay, 1);
				Helper.AddTraceToPane(pane, hPHVSetup.HPHVSwitchGearOCO.ItrOpen, true);
				Helper.AddTraceToPane(pane, hPHVSetup.HPHVSwitchGearOCO.ItrClose, true);
			}
		}

		internal void LoadFromXml(System.Xml.XmlNode xmlNode)
		{
			Perception.UserKeys.PersistencyHelperFunctions.LoadDisplayFromXmlNode("DISPLAY1", this.HPHV_Display.pDisplay, xmlNode);

			mainMenu1.LoadFromXml(xmlNode);

			hphV_Table1.LoadFromXml(xmlNode);

			System.Xml.XmlNode xmlSplitContainerNode = Perception.XmlTools.XmlHelper.GetNode(xmlNode, "Splitter");
			LoadSplitContainerFromXml(xmlSplitContainerNode);
		}

		private void LoadSplitContainerFromXml(System.Xml.XmlNode xmlNode)
		{
			_splitterPanel2Width = Perception.XmlTools.XmlHelper.GetElement(xmlNode, "SplitterPanel2Width", this.splitContainer1.Panel2.Width);
			timer1.Enabled = true;
		}

		internal void SaveToXml(System.Xml.XmlDocument xmlDoc, System.Xml.XmlNode xmlNode)
		{
			Perception.UserKeys.PersistencyHelperFunctions.AddDisplayToXmlDoc("DISPLAY1", this.HPHV_Display.pDisplay, xmlDoc, xmlNode);

			mainMenu1.SaveToXml(xmlDoc, xmlNode);

			hphV_Table1.SaveToXml(xmlDoc, xmlNode);

			System.Xml.XmlNode xmlSplitContainerNode = Perception.XmlTools.XmlHelper.CreateNode(xmlDoc, xmlNode, "Splitter");
			SaveSplitContainerToXml(xmlDoc, xmlSplitContainerNode);
		}

		private bool SaveSplitContainerToXml(System.Xml.XmlDocument xmlDoc, System.Xml.XmlNode xmlParent)
		{
			Perception.XmlTools.XmlHelper.CreateAndFillElement(xmlDoc, xmlParent, "SplitterPanel2Width", this.splitContainer1.Panel2.Width);
			return true;
		}

		private int _splitterPanel2Width = -1;

		private void SetSplitContainer()
		{
			if (_splitterPanel2Width > 0)
			{
				int distance = splitContainer1.Width - 4 - _splitterPanel2Width;
				if (distance < splitContainer1.Panel1MinSize)
					distance = splitContainer1.Panel1MinSize;
				this.splitContainer1.SplitterDistance = distance;
			}
		}

		private void timer1_Tick(object sender, System.EventArgs e)
		{
			timer1.Enabled = false;
			SetSplitContainer();
			timer2.Enabled = true;
		}

		private void timer2_Tick(object sender, System.EventArgs e)
		{
			timer2.Enabled = false;
			SetSplitContainer();
			_splitterPanel2Width = -1;
		}

		private void splitContainer1_Resize(object sender, System.EventArgs e)
		{
			SetSplitContainer();
		}

		internal void SetActiveDisplay()
		{
			this.HPHV_Display.Focus();
		}

		private void mainMenu1_SizeChanged(object sender, System.EventArgs e)
		{
			mainMenu1.SetSplitContainer();
		}

		///<summary
		///>Clean up any resources being used.
		///</summary>
		public void CleanUp()
		{
			if (_bDistroyed)
				return;
			_bDistroyed = true;

			try
			{
				this._program = null;
				if (_activeComponent != null)
				{
					_activeComponent.Dispose();
					_activeComponent = null;
				}
			}
			catch { }

			try
			{
				if (_parentHPHVSheetControl != null)
				{
					_parentHPHVSheetControl = null;
				}
			}
			catch { }
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			CleanUp();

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HPHV_OperationForm));
			this.mainMenu1 = new MainMenu();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.HPHV_Display = new Perception.CSI.Support.PerceptionDisplay();
			this.hphV_Table1 = new HPHV_Table();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.timer2 = new System.Windows.Forms.Timer(this.components);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			resources.ApplyResources(this.mainMenu1, "mainMenu1");
			this.mainMenu1.Name = "mainMenu1";
			this.mainMenu1.SizeChanged += new System.EventHandler(this.mainMenu1_SizeChanged);
			this.mainMenu1.Enter += new System.EventHandler(this.ComponentEnter);
			// 
			// splitContainer1
			// 
			resources.ApplyResources(this.splitContainer1, "splitContainer1");
			this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.HPHV_Display);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.hphV_Table1);
			this.splitContainer1.Panel2.Enter += new System.EventHandler(this.ComponentEnter);
			this.splitContainer1.Resize += new System.EventHandler(this.splitContainer1_Resize);
			// 
			// HPHV_Display
			// 
			resources.ApplyResources(this.HPHV_Display, "HPHV_Display");
			this.HPHV_Display.Name = "HPHV_Display";
			this.HPHV_Display.UserName = "HPHV Display";
			this.HPHV_Display.Enter += new System.EventHandler(this.ComponentEnter);
			// 
			// hphV_Table1
			// 
			resources.ApplyResources(this.hphV_Table1, "hphV_Table1");
			this.hphV_Table1.Name = "hphV_Table1";
			this.hphV_Table1.Enter += new System.EventHandler(this.hphV_Table1_Enter);
			// 
			// timer1
			// 
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// timer2
			// 
			this.timer2.Interval = 5000;
			this.timer2.Tick += new System.EventHandler(this.timer2_Tick);
			// 
			// HPHV_OperationForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.splitContainer1);
			this.Controls.Add(this.mainMenu1);
			this.Name = "HPHV_OperationForm";
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
			this.splitContainer1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion
	}
}
