namespace Perception.Settings.Controls
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Collections.Generic;
	using System.Resources;
	using Perception.ILO.Engine;
	using Perception.SensorManagement;
	using Perception.DXperience;
	
	/// <summary>
	/// TCColorTable.
	/// </summary>
	internal class TCColorTable : PerceptionForm
	{
		private List<ThermoCoupleTypeColor> m_TCTypeColorLst = new List<ThermoCoupleTypeColor>();
		
		#region Constructors and Destructor
		/// <summary>
	    /// TCColorTable
		/// </summary>
		public TCColorTable()
	        : base()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		
			m_TCTypeColorLst.Add(new ThermoCoupleTypeColor("B", CtrlThermoCoupleType.THERMOCOUPLE_TYPE_B, Color.DarkGray, Color.DarkGray));
			m_TCTypeColorLst.Add(new ThermoCoupleTypeColor("C", CtrlThermoCoupleType.THERMOCOUPLE_TYPE_C, Color.White, Color.Red));
			m_TCTypeColorLst.Add(new ThermoCoupleTypeColor("E", CtrlThermoCoupleType.THERMOCOUPLE_TYPE_E, Color.Purple, Color.Purple));
			m_TCTypeColorLst.Add(new ThermoCoupleTypeColor("J", CtrlThermoCoupleType.THERMOCOUPLE_TYPE_J, Color.Black, Color.Black));
			m_TCTypeColorLst.Add(new ThermoCoupleTypeColor("K", CtrlThermoCoupleType.THERMOCOUPLE_TYPE_K, Color.Green, Color.Yellow));
			m_TCTypeColorLst.Add(new ThermoCoupleTypeColor("N", CtrlThermoCoupleType.THERMOCOUPLE_TYPE_N, Color.Pink, Color.Orange));
			m_TCTypeColorLst.Add(new ThermoCoupleTypeColor("R", CtrlThermoCoupleType.THERMOCOUPLE_TYPE_R, Color.Orange, Color.Green));
			m_TCTypeColorLst.Add(new ThermoCoupleTypeColor("S", CtrlThermoCoupleType.THERMOCOUPLE_TYPE_S, Color.Orange, Color.Green));
			m_TCTypeColorLst.Add(new ThermoCoupleTypeColor("T", CtrlThermoCoupleType.THERMOCOUPLE_TYPE_T, Color.Brown, Color.Blue));
			
			this.dgvTCColors.Columns[3].DefaultCellStyle.WrapMode = DataGridViewTriState.True;
			
			this.FillColorTable();
		}
		
		#endregion

		#region Methods

		private void FillColorTable()
		{
			this.dgvTCColors.Rows.Clear();
			if (this.m_TCTypeColorLst.Count == 0)
			{
				return;
			}

			foreach (ThermoCoupleTypeColor objTCTypeColor in this.m_TCTypeColorLst)
			{
                // Find Ranges for Celsius
                double dblMin = 0;
                double dblMax = 0;
				string strRange = string.Empty;
                Thermo_TC_Sensor.GetTemperatureRanges(objTCTypeColor.CtrlTCType, string.Empty, ref dblMin, ref dblMax);

				strRange = string.Format("{0} {1} {2}{3}",
					Math.Round(dblMin), Perception.Properties.Resources.IDS_TC_TEMPERATURE_RANGE_TO, Math.Round(dblMax), Perception.Properties.Resources.IDS_TEMPERATURE_CELSIUS_SYMBOL);
				strRange += Environment.NewLine;

                // Find Ranges for Fahrenheit
                Thermo_TC_Sensor.GetTemperatureRanges(objTCTypeColor.CtrlTCType, "°F", ref dblMin, ref dblMax);

				strRange += string.Format("{0} {1} {2}{3}",
					Math.Round(dblMin), Perception.Properties.Resources.IDS_TC_TEMPERATURE_RANGE_TO, Math.Round(dblMax), Perception.Properties.Resources.IDS_TEMPERATURE_FAHRENHEIT_SYMBOL);

				this.dgvTCColors.Rows.Add(objTCTypeColor.TCType, "", "", strRange);
				int addedIndex = this.dgvTCColors.Rows.Count - 1;
				this.dgvTCColors.Rows[addedIndex].Cells[1].Style.BackColor = objTCTypeColor.IECColor;
				this.dgvTCColors.Rows[addedIndex].Cells[2].Style.BackColor = objTCTypeColor.ANSIColor;
			}
		}
		#endregion

		#region Event Methods
		private void btnClose_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void dgvTCColors_SelectionChanged(object sender, EventArgs e)
		{
			this.dgvTCColors.ClearSelection();
		}

		private void TCColorTable_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == (char)(Keys.Escape))
			{
				e.Handled = true;
				this.Close();
				return;
			}
		}
		
		#endregion


		#region OverridenMethods
		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

	    #endregion

	    #region Windows Form Designer generated code		
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(TCColorTable));
			this.btnClose = new System.Windows.Forms.Button();
			this.dgvTCColors = new System.Windows.Forms.DataGridView();
			this.ThermoCoupleType = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.IEC = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ANSI = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.MaximumTemperatureRange = new System.Windows.Forms.DataGridViewTextBoxColumn();
			((System.ComponentModel.ISupportInitialize)(this.dgvTCColors)).BeginInit();
			this.SuspendLayout();
			// 
			// btnClose
			// 
			resources.ApplyResources(this.btnClose, "btnClose");
			this.btnClose.Name = "btnClose";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			this.btnClose.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TCColorTable_KeyPress);
			// 
			// dgvTCColors
			// 
			this.dgvTCColors.AllowUserToAddRows = false;
			this.dgvTCColors.AllowUserToDeleteRows = false;
			this.dgvTCColors.AllowUserToResizeColumns = false;
			this.dgvTCColors.AllowUserToResizeRows = false;
			resources.ApplyResources(this.dgvTCColors, "dgvTCColors");
			this.dgvTCColors.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
			this.dgvTCColors.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			this.dgvTCColors.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.ThermoCoupleType,
			this.IEC,
			this.ANSI,
			this.MaximumTemperatureRange});
			this.dgvTCColors.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
			this.dgvTCColors.MultiSelect = false;
			this.dgvTCColors.Name = "dgvTCColors";
			this.dgvTCColors.ReadOnly = true;
			this.dgvTCColors.RowHeadersVisible = false;
			this.dgvTCColors.RowTemplate.ReadOnly = true;
			this.dgvTCColors.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.dgvTCColors.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvTCColors.ShowCellErrors = false;
			this.dgvTCColors.ShowCellToolTips = false;
			this.dgvTCColors.ShowEditingIcon = false;
			this.dgvTCColors.ShowRowErrors = false;
			this.dgvTCColors.SelectionChanged += new System.EventHandler(this.dgvTCColors_SelectionChanged);
			this.dgvTCColors.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TCColorTable_KeyPress);
			// 
			// ThermoCoupleType
			// 
			resources.ApplyResources(this.ThermoCoupleType, "ThermoCoupleType");
			this.ThermoCoupleType.Name = "ThermoCoupleType";
			this.ThermoCoupleType.ReadOnly = true;
			this.ThermoCoupleType.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.ThermoCoupleType.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// IEC
			// 
			resources.ApplyResources(this.IEC, "IEC");
			this.IEC.Name = "IEC";
			this.IEC.ReadOnly = true;
			this.IEC.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.IEC.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// ANSI
			// 
			resources.ApplyResources(this.ANSI, "ANSI");
			this.ANSI.Name = "ANSI";
			this.ANSI.ReadOnly = true;
			this.ANSI.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.ANSI.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// MaximumTemperatureRange
			// 
			resources.ApplyResources(this.MaximumTemperatureRange, "MaximumTemperatureRange");
			this.MaximumTemperatureRange.Name = "MaximumTemperatureRange";
			this.MaximumTemperatureRange.ReadOnly = true;
			this.MaximumTemperatureRange.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.MaximumTemperatureRange.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// TCColorTable
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.dgvTCColors);
			this.Controls.Add(this.btnClose);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TCColorTable";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TCColorTable_KeyPress);
			((System.ComponentModel.ISupportInitialize)(this.dgvTCColors)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
		
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.DataGridView dgvTCColors;
		private System.Windows.Forms.DataGridViewTextBoxColumn ThermoCoupleType;
		private System.Windows.Forms.DataGridViewTextBoxColumn IEC;
		private System.Windows.Forms.DataGridViewTextBoxColumn ANSI;
		private System.Windows.Forms.DataGridViewTextBoxColumn MaximumTemperatureRange;
	}
	
}
