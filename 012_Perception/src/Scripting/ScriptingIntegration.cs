/*
 * Holds a settings dialog for a sweep data deletion script action, plus the plumbing that runs one
 * export. ExportInfo carries the export parameters and resample settings. ExportToExporter takes
 * an ExportInfo, creates an exporter for its format name, sets the output file name and resample
 * steps, and runs the export while StartManager is blocked. It also passes the exporter's progress
 * events on to its own subscribers. TraceDataInfo pairs a data source name with its IDataSrc.
 * Abort and Status only reach an exporter after Execute has created one.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DataSrcManager;

using Perception.Common;
using Perception.Common.Automation;
using Perception.Common.Helpers;
using Perception.Controls.Extended_Controls;
using Perception.DXperience;
using Perception.Interfaces;
using Perception.ManagedExport.ExportFramework;
using Perception.ManagedExport.ExportFramework.Enums;
using Perception.ManagedExport.ExportFramework.Helpers;
using Perception.ManagedExport.ExportFramework.Interfaces;
using Perception.NavigatorTrees;

using RecordingInterface;

using IRecording = RecordingInterface.IRecording;
using Perception.Core.FileSystem;
using Perception.Controls.Generic;

#endregion

namespace Perception.Scripting
{
	/// <summary>
	/// The dialog keeps its values only in its controls: a caller sets the properties before
	/// showing it and reads them after OK. Both numeric boxes run from 1 to 10000 and start at 4
	/// and 5, and the checkbox starts checked.
	/// </summary>
	internal class DeleteSweepDataScriptActionDialog : PerceptionForm
	{
		#region Private Members

		private System.ComponentModel.IContainer components;
		private Button btnOK;
		private Button btnCancel;
		private BorderedLabel lblActionDescription;
		private Label lblTitle;
		internal DataSourceSelector dsSelector;
		private Label label1;
		private CheckBox chkConditionalSweepDeletion;
		private GroupBox grpConditionalDeletion;
		private NumericUpDown nupConditionalDeletedSweepsOutOf;
		private NumericUpDown nupDeletedSweeps;
		private Label label3;
		private Label label2;
		private Label lblExplanation2;
		private Label lblExplanation1;

		#endregion

		#region Constructor and Destructor

		/// <summary>
		/// InitializeComponent has to run first because it creates the labels that are recoloured
		/// here; actionName is put into the caption format resource.
		/// </summary>
		public DeleteSweepDataScriptActionDialog(string actionName) : base()
		{
			InitializeComponent();

			lblActionDescription.BorderColor = ColorHelper.SELDAVIK_MACHINE_BLUE;
			lblActionDescription.ForeColor = ColorHelper.SELDAVIK_DARK_BLUE;
			lblTitle.ForeColor = ColorHelper.SELDAVIK_DARK_BLUE;
			lblExplanation1.ForeColor = ColorHelper.SELDAVIK_DARK_BLUE;

			Text = string.Format(Properties.Resources.IDS_CONFIGURE_SCRIPTACTION_CAPTION, actionName);
		}

		#endregion

		#region Properties

		public string DatasourceName
		{
			get
			{
				return dsSelector.DataSourceName;
			}
			set
			{
				dsSelector.DataSourceName = value;
			}
		}

		/// <summary>
		/// The explicit UpdateUI call also runs when the new value equals the old one, a case in
		/// which CheckedChanged does not fire.
		/// </summary>
		public bool ConditionalDeletion { get { return chkConditionalSweepDeletion.Checked; } set { chkConditionalSweepDeletion.Checked = value; UpdateUI(); } }

		/// <summary>
		/// The box's Maximum follows ConditionalDeletedSweepsOutOf, so set that property first;
		/// otherwise a larger count set earlier is clamped down to it.
		/// </summary>
		public int ConditionalDeletedSweeps { get { return (int)nupDeletedSweeps.Value; } set { nupDeletedSweeps.Value = value; } }

		/// <summary>
		/// UpdateUI clamps the deleted-sweep count against the new value and resets its Maximum.
		/// </summary>
		public int ConditionalDeletedSweepsOutOf { get { return (int)nupConditionalDeletedSweepsOutOf.Value; } set { nupConditionalDeletedSweepsOutOf.Value = value; UpdateUI(); } }

		#endregion

		#region Event Handlers

		private void chkConditionalSweepDeletion_CheckedChanged(object sender, EventArgs e)
		{
			UpdateUI();
		}

		/// <summary>
		/// Enables the conditional group only while the checkbox is ticked, and keeps the count at
		/// or below the "out of" value. Example: lowering "out of" from 5 to 3 with a count of 4
		/// sets the count to 3 and its Maximum to 3; raising it to 8 leaves the count and sets
		/// Maximum to 8.
		/// </summary>
		private void UpdateUI()
		{
			if (chkConditionalSweepDeletion.Checked)
			{
				grpConditionalDeletion.Enabled = true;
			}
			else
			{
				grpConditionalDeletion.Enabled = false;
			}

			// Ensure that number of deleted sweeps <= conditional option N
			if (nupDeletedSweeps.Value > nupConditionalDeletedSweepsOutOf.Value)
			{
				nupDeletedSweeps.Value = nupConditionalDeletedSweepsOutOf.Value;
				nupDeletedSweeps.Maximum = nupConditionalDeletedSweepsOutOf.Value;
			}
			nupDeletedSweeps.Maximum = nupConditionalDeletedSweepsOutOf.Value;
		}

		/// <summary>
		/// Validating fires when focus leaves the box, not on every spin, so the count's limit is
		/// updated then (or through the property setter).
		/// </summary>
		private void nupConditionalDeletedSweepsOutOf_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			UpdateUI();
		}

		#endregion

		#region Private Methods

		#region Component Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only a managed dispose releases the designer components; base.Dispose runs in both
			// cases.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Perception.Scripting.DeleteSweepDataScriptActionDialog));
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.lblActionDescription = new Perception.Controls.Extended_Controls.BorderedLabel();
			this.lblTitle = new System.Windows.Forms.Label();
			this.dsSelector = new Perception.NavigatorTrees.DataSourceSelector();
			this.label1 = new System.Windows.Forms.Label();
			this.chkConditionalSweepDeletion = new System.Windows.Forms.CheckBox();
			this.grpConditionalDeletion = new System.Windows.Forms.GroupBox();
			this.lblExplanation2 = new System.Windows.Forms.Label();
			this.nupConditionalDeletedSweepsOutOf = new System.Windows.Forms.NumericUpDown();
			this.nupDeletedSweeps = new System.Windows.Forms.NumericUpDown();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.lblExplanation1 = new System.Windows.Forms.Label();
			this.grpConditionalDeletion.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nupConditionalDeletedSweepsOutOf)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nupDeletedSweeps)).BeginInit();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Name = "btnOK";
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			// 
			// lblActionDescription
			// 
			resources.ApplyResources(this.lblActionDescription, "lblActionDescription");
			this.lblActionDescription.BorderColor = System.Drawing.Color.Black;
			this.lblActionDescription.Name = "lblActionDescription";
			// 
			// lblTitle
			// 
			resources.ApplyResources(this.lblTitle, "lblTitle");
			this.lblTitle.Name = "lblTitle";
			// 
			// dsSelector
			// 
			this.dsSelector.BlockSearchResultListOnNumericalInput = true;
			this.dsSelector.CUEBannerText = "Enter the sweep index of the sweep from which the data has to be deleted";
			resources.ApplyResources(this.dsSelector, "dsSelector");
			this.dsSelector.Name = "dsSelector";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// chkConditionalSweepDeletion
			// 
			resources.ApplyResources(this.chkConditionalSweepDeletion, "chkConditionalSweepDeletion");
			this.chkConditionalSweepDeletion.Checked = true;
			this.chkConditionalSweepDeletion.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkConditionalSweepDeletion.Name = "chkConditionalSweepDeletion";
			this.chkConditionalSweepDeletion.CheckedChanged += new System.EventHandler(this.chkConditionalSweepDeletion_CheckedChanged);
			// 
			// grpConditionalDeletion
			// 
			this.grpConditionalDeletion.Controls.Add(this.lblExplanation2);
			this.grpConditionalDeletion.Controls.Add(this.nupConditionalDeletedSweepsOutOf);
			this.grpConditionalDeletion.Controls.Add(this.nupDeletedSweeps);
			this.grpConditionalDeletion.Controls.Add(this.label3);
			this.grpConditionalDeletion.Controls.Add(this.label2);
			resources.ApplyResources(this.grpConditionalDeletion, "grpConditionalDeletion");
			this.grpConditionalDeletion.Name = "grpConditionalDeletion";
			this.grpConditionalDeletion.TabStop = false;
			// 
			// lblExplanation2
			// 
			resources.ApplyResources(this.lblExplanation2, "lblExplanation2");
			this.lblExplanation2.Name = "lblExplanation2";
			// 
			// nupConditionalDeletedSweepsOutOf
			// 
			resources.ApplyResources(this.nupConditionalDeletedSweepsOutOf, "nupConditionalDeletedSweepsOutOf");
			this.nupConditionalDeletedSweepsOutOf.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
			this.nupConditionalDeletedSweepsOutOf.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.nupConditionalDeletedSweepsOutOf.Name = "nupConditionalDeletedSweepsOutOf";
			this.nupConditionalDeletedSweepsOutOf.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
			this.nupConditionalDeletedSweepsOutOf.Validating += new System.ComponentModel.CancelEventHandler(this.nupConditionalDeletedSweepsOutOf_Validating);
			// 
			// nupDeletedSweeps
			// 
			resources.ApplyResources(this.nupDeletedSweeps, "nupDeletedSweeps");
			this.nupDeletedSweeps.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
			this.nupDeletedSweeps.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.nupDeletedSweeps.Name = "nupDeletedSweeps";
			this.nupDeletedSweeps.Value = new decimal(new int[] {
            4,
            0,
            0,
            0});
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// lblExplanation1
			// 
			resources.ApplyResources(this.lblExplanation1, "lblExplanation1");
			this.lblExplanation1.Name = "lblExplanation1";
			// 
			// DeleteSweepDataScriptActionDialog
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.lblExplanation1);
			this.Controls.Add(this.grpConditionalDeletion);
			this.Controls.Add(this.chkConditionalSweepDeletion);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.dsSelector);
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.lblActionDescription);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DeleteSweepDataScriptActionDialog";
			this.ShowIcon = false;
			this.grpConditionalDeletion.ResumeLayout(false);
			this.grpConditionalDeletion.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.nupConditionalDeletedSweepsOutOf)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nupDeletedSweeps)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#endregion

		#endregion
	}

	/// <summary>
	/// Use it once per export: build it with an ExportInfo, subscribe to its events, then call
	/// Execute; Abort can be called while the export is running.
	/// </summary>
	internal class ExportToExporter
	{
		ExportInfo m_ExportInfo;
		private string m_strOutputFileName;
		/// <summary>
		/// Stays null until DoExport creates the exporter, which is why Abort and Status check it.
		/// </summary>
		private IExporterEx m_Exporter;
		/// <summary>
		/// Holds the last status reported by the exporter; m_LastCompletion does the same for the
		/// completion value.
		/// </summary>
		private ExportStatus m_LastExportStatus;
		private int m_LastCompletion;

		public event CompletionChangedEventHandler CompletionChanged;
		public event ProgressStatusChangedEventHandler ProgressStatusChanged;
		public event EventHandler OutputNameChanged;

		public ExportToExporter(ExportInfo exportInfo)
		{
			m_ExportInfo = exportInfo;
		}

		/// <summary>
		/// Does nothing if DoExport has not yet created an exporter.
		/// </summary>
		public void Abort()
		{
			if (m_Exporter != null)
			{
				m_Exporter.Abort();
			}
		}

		/// <summary>
		/// Returns true on success. On an exception, errorInfo holds its message; on a false
		/// result, it holds a fixed failure text. DataSources must be non-null, because the name
		/// copy runs outside the try and ParameterVerification is what checks this.
		/// </summary>
		public bool Execute(out string errorInfo)
		{
			errorInfo = string.Empty;

			// Get all the data sources to be exported
			string[] exportingDataSourceNames = new string[m_ExportInfo.DataSources.Length];
			for (int i = 0; i < m_ExportInfo.DataSources.Length; i++)
			{
				exportingDataSourceNames[i] = m_ExportInfo.DataSources[i].dataSrcName;
			}

			// Execute
			bool blnSuccess = false;
			try
			{
				blnSuccess = DoExport(m_ExportInfo.StartTime, m_ExportInfo.EndTime, exportingDataSourceNames, out errorInfo);
			}
			catch (Exception ex)
			{
				errorInfo = ex.Message;
				return false;
			}

			if (!blnSuccess)
			{
				// This replaces any description DoExport returned, including the exporter's own
				// LocalDescription.
				errorInfo = Properties.Resources.USERKEY_EXPORT_Export_Failed;
				return false;
			}

			return true;
		}

		#region Internal Properties

		internal string OutputFileName
		{
			get { return m_strOutputFileName; }
		}

		internal ExportStatus Status
		{
			get
			{
				// Before DoExport has created an exporter, the status reads Unknown.
				if (m_Exporter != null)
					return m_Exporter.Status;
				else
					return ExportStatus.Unknown;
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Creates the exporter, loads its saved setup, resolves the output name, and sets the sync
		/// and async resample steps. It then runs the export with StartManager blocked and returns
		/// the exporter's own success flag.
		/// </summary>
		private bool DoExport(double startTime, double endTime, string[] ds, out string errorInfo)
		{
			RecordingInterface.IRecording rec = RecordingHelper.GetActiveRecording();
			double x_begin = startTime;
			double x_end = endTime;

			// An unknown format name gives false with an empty errorInfo, which Execute then
			// replaces with the failure text.
			IExporter exporter = ExportFactory.Create(m_ExportInfo.ExportFormatName);
			if (exporter == null)
			{
				errorInfo = string.Empty;
				return false;
			}

			m_Exporter = exporter as IExporterEx;

			// load exporter-specific setup
			m_Exporter.LoadSettings(m_ExportInfo.ExportSetup);

			m_Exporter.ShowStandardForm = false;
			// The name uses the exporter's OverwriteFiles and AutoNumberValue, so it must come
			// after LoadSettings.
			m_Exporter.FormattedFileName = SetOutputName(m_Exporter.FormattedFileName, rec);

			IExportResampleSerializationCallback resampleInfo = m_ExportInfo as IExportResampleSerializationCallback;

			if (!(resampleInfo is null))
			{
				// Transform and save the resample value for the sync exporters
				m_Exporter.ResamplingEnabled = resampleInfo.SyncResampleStyle != ExportResampleStyle.NoResample;

				switch (resampleInfo.SyncResampleStyle)
				{
					case ExportResampleStyle.Custom:
						// The custom rate is turned into a step between samples: a rate of 1000
						// gives 0.001. In double arithmetic a rate of 0 gives positive infinity,
						// not an exception.
						m_Exporter.SyncExportXStep = 1 / resampleInfo.SyncResampleCustomRate;
						break;
					case ExportResampleStyle.HighestRate:
						// The highest rate means the smallest sample interval among the sources,
						// and the lowest rate means the largest.
						m_Exporter.SyncExportXStep = GetXStepForHighRate(startTime, endTime, ds);
						break;
					case ExportResampleStyle.LowestRate:
						m_Exporter.SyncExportXStep = GetXStepForLowRate(startTime, endTime, ds);
						break;

					case ExportResampleStyle.NoResample:
					default:
						m_Exporter.SyncExportXStep = CommonAutomation.GetSampleXStep(ds);
						break;
				}

				// Transform and save the resample value for the async exporters
				m_Exporter.ResampleAsync = resampleInfo.AsyncResampleStyle != ExportResampleAsyncStyle.NoResample;

				switch (resampleInfo.AsyncResampleStyle)
				{
					case ExportResampleAsyncStyle.SameAsSync:
						m_Exporter.AsyncExportXStep = m_Exporter.SyncExportXStep;
						break;
					case ExportResampleAsyncStyle.Custom:
						m_Exporter.AsyncExportXStep = 1 / resampleInfo.AsyncResampleCustomRate;
						break;
					case ExportResampleAsyncStyle.NoResample:
					default:
						m_Exporter.AsyncExportXStep = CommonAutomation.GetSampleXStep(ds);
						break;
				}
			}
			else
			{
				// Without resample settings, sync data is not resampled, while async data is
				// resampled at the same step as sync.
				m_Exporter.ResamplingEnabled = false;
				m_Exporter.SyncExportXStep = CommonAutomation.GetSampleXStep(ds);

				m_Exporter.ResampleAsync = true;
				m_Exporter.AsyncExportXStep = m_Exporter.SyncExportXStep;
			}



			bool success = false;

			// Block blockkey
			StartManager.Instance.Block(this, "Waiting for export to complete");
			try
			{
				// Subscribers see 0 before the exporter's own completion events are hooked.
				Ex_CompletionChanged(0);

				m_Exporter.CompletionChanged += new CompletionChangedEventHandler(Ex_CompletionChanged);
				m_Exporter.ProgressStatusChanged += new ProgressStatusChangedEventHandler(Ex_ProgressStatusChanged);

				// Supplies values for the storage-location and recording-name placeholders.
				var placeHolders = new Dictionary<string, string>();
				placeHolders.Add(PlaceHolders.RECORDING_STORAGE_LOCATION, RecordingHelper.GetRecordingStorageLocation());
				placeHolders.Add(PlaceHolders.RECORDING_NAME, RecordingHelper.GetExportRecordingName());

				// Export
				m_Exporter.Export(rec, Perception.ManagedExport.ExportFramework.Helpers.DataSourceHelper.GetDataSrcFromDataSourceArray(ds), // hole Tracetypen
				x_begin, x_end, placeHolders);

				// Unhook event handlers
				m_Exporter.CompletionChanged -= new CompletionChangedEventHandler(Ex_CompletionChanged);
				m_Exporter.ProgressStatusChanged -= new ProgressStatusChangedEventHandler(Ex_ProgressStatusChanged);

				// Get result
				success = m_Exporter.Result.Success;
				errorInfo = m_Exporter.Result.LocalDescription;

				string configuration = string.Empty;
				m_Exporter.SaveSettings(out configuration);
			}
			finally
			{
				// Remove blockkey
				StartManager.Instance.Unblock(this);
			}

			return success;
		}

		/// <summary>
		/// Passing true makes GetXStep keep the largest interval, which is the step for the lowest
		/// sample rate.
		/// </summary>
		private double GetXStepForLowRate(double startTime, double endTime, string[] ds)
		{
			var dataSourceNames = GetDataSources(ds);
			return GetXStep(startTime, endTime, dataSourceNames, true);
		}

		private double GetXStepForHighRate(double startTime, double endTime, string[] ds)
		{
			var dataSourceNames = GetDataSources(ds);
			return GetXStep(startTime, endTime, dataSourceNames, false);
		}

		/// <summary>
		/// Scans every data segment in the time range and keeps the largest or the smallest
		/// SampleInterval. Example: with intervals of 0.001 and 0.01, the largest is 0.01 and the
		/// smallest is 0.001. If no segment is found, the start value comes back unchanged: 0 for
		/// largest, or double.MaxValue for smallest.
		/// </summary>
		private double GetXStep(double startTime, double endTime, IEnumerable<IDataSrc> dataSources, bool getLargestXStep)
		{
			double xstep = getLargestXStep ? 0 : double.MaxValue;

			double x_begin = startTime;
			double x_end = endTime;

			foreach (IDataSrc dataSrc in dataSources)
			{
				if (dataSrc is not null)
				{
					object data = null;
					// Only data that comes back as IDataSegments is counted; any other result is
					// skipped.
					dataSrc.Data(x_begin, x_end, out data);

					IDataSegments dataSegments = data as IDataSegments;
					if (dataSegments is not null)
					{
						foreach (IDataSegment ds in dataSegments)
						{
							if (ds is not null)
							{
								if (getLargestXStep)
								{
									xstep = Math.Max(ds.SampleInterval, xstep);
								}
								else
								{
									xstep = Math.Min(ds.SampleInterval, xstep);
								}
							}
						}
					}
				}
			}

			return xstep;
		}

		/// <summary>
		/// Looks up each name among the data manager's pool entries. Entries or data sources that
		/// come back null are skipped, so the list can be shorter than the input.
		/// </summary>
		private IEnumerable<IDataSrc> GetDataSources(string[] dataSourceNames)
		{
			var dataSources = new List<IDataSrc>();

			var manager = new DataManagerClass();

			foreach (var dataSourceName in dataSourceNames)
			{
				var pe = manager.PoolEntries[dataSourceName];
				if (pe is not null)
				{
					var dataSrc = pe.DataSource;
					if (dataSrc is not null)
					{
						dataSources.Add(dataSrc);
					}
				}
			}

			return dataSources;
		}

		/// <summary>
		/// Replaces the trigger placeholder with the trigger number padded to three digits (7
		/// becomes "007", 42 becomes "042", 1234 stays "1234"). FileNameBuilder then combines the
		/// pattern with the exporter's overwrite and auto-number settings and the recording's
		/// details.
		/// </summary>
		private string SetOutputName(string formattedFileName, RecordingInterface.IRecording recording)
		{
			if (formattedFileName.Contains(PlaceHolders.RECORDING_TRIGGER))
			{
				// Padding to 3 digits
				int nTriggerIndex = m_ExportInfo.TriggerNr;
				if (nTriggerIndex > 999)
				{
					formattedFileName = formattedFileName.Replace(PlaceHolders.RECORDING_TRIGGER, nTriggerIndex.ToString());
				}
				else
				{
					formattedFileName = formattedFileName.Replace(PlaceHolders.RECORDING_TRIGGER, nTriggerIndex.ToString("000"));
				}
			}

			return FileNameBuilder.Build(new FileNameBuilder()
			{
				FormattedFile = formattedFileName,
				OverWriteFiles = m_Exporter.OverwriteFiles,
				AutoNumberStart = m_Exporter.AutoNumberValue
			}, new FileNameBuildInfoFromRecording(recording));
		}

		/// <summary>
		/// Records the status. OutputNameChanged is raised only when the exporter's output file
		/// name differs from the last one seen, and then the status is forwarded.
		/// </summary>
		private void Ex_ProgressStatusChanged(ExportStatus status)
		{
			m_LastExportStatus = status;

			if (m_strOutputFileName != m_Exporter.OutputFileName)
			{
				m_strOutputFileName = m_Exporter.OutputFileName;

				// Bubble up OutputNameChanged event
				OutputNameChanged?.Invoke(this, new EventArgs());
			}

			// Bubble up ProgressStatusChanged event
			ProgressStatusChanged?.Invoke(status);
		}

		/// <summary>
		/// Records the completion value and forwards it to CompletionChanged subscribers.
		/// </summary>
		private void Ex_CompletionChanged(int completion)
		{
			m_LastCompletion = completion;

			// Bubble up CompletionChanged event
			CompletionChanged?.Invoke(completion);
		}

		#endregion
	}


	/// <summary>
	/// The public properties are read-only. The resample values can be read or written only through
	/// the explicit IExportResampleSerializationCallback members, which is why DoExport casts to
	/// that interface.
	/// </summary>
	internal class ExportInfo : IExportResampleSerializationCallback
	{
		#region Members

		private string m_strExportFormatName;
		private double m_dStartTime;
		private double m_dEndTime;
		private string m_strExportSetup;				// Export setup string, format is depended
		private TraceDataInfo[] m_aDataSources;
		private int m_nTriggerNr;
		private ExportResampleStyle _syncResampleStyle;
		private double _syncResampleCustomRate;
		private ExportResampleAsyncStyle _asyncResampleStyle;
		private double _asyncResampleCustomRate;

		#endregion

		#region Constructor

		public ExportInfo(string exportFormatName, double startTime, double endTime, string exportSetup, TraceDataInfo[] dataSources, int triggerNr, Perception.ManagedExport.ExportFramework.Enums.ExportResampleStyle syncResampleStyle, double syncResampleCustomRate, Perception.ManagedExport.ExportFramework.Enums.ExportResampleAsyncStyle asyncResampleStyle, double asyncResampleCustomRate)
		{
			m_strExportFormatName = exportFormatName;
			m_dStartTime = startTime;
			m_dEndTime = endTime;
			m_strExportSetup = exportSetup;
			m_aDataSources = dataSources;
			m_nTriggerNr = triggerNr;
			_syncResampleStyle = syncResampleStyle;
			_syncResampleCustomRate = syncResampleCustomRate;
			_asyncResampleStyle = asyncResampleStyle;
			_asyncResampleCustomRate = asyncResampleCustomRate;
		}

		#endregion

		#region Public Properties

		public string ExportFormatName
		{
			get
			{
				return m_strExportFormatName;
			}
		}

		public double StartTime
		{
			get
			{
				return m_dStartTime;
			}
		}

		public double EndTime
		{
			get
			{
				return m_dEndTime;
			}
		}

		public string ExportSetup
		{
			get
			{
				return m_strExportSetup;
			}
		}

		public TraceDataInfo[] DataSources
		{
			get
			{
				return m_aDataSources;
			}
		}

		public int TriggerNr
		{
			get
			{
				return m_nTriggerNr;
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Checks only that at least one data source exists and that the first one has data and
		/// sweeps. The times are swapped only for the comparison, so a reversed range passes (start
		/// 5, end 2) while equal times fail (3 and 3). The stored times do not change.
		/// </summary>
		public bool ParameterVerification(out string errorInfo)
		{
			if (DataSources == null)
			{
				errorInfo = Properties.Resources.USERKEY_EXPORT_NoTracesFoundToBeExported;
				return false;
			}

			if (DataSources.Length < 1)
			{
				errorInfo = Properties.Resources.USERKEY_EXPORT_NoTracesFoundToBeExported;
				return false;
			}

			if (DataSources[0].dataSrc == null)
			{
				errorInfo = Properties.Resources.USERKEY_EXPORT_NoDataFound;
				return false;
			}

			if (DataSources[0].dataSrc.Sweeps == null)
			{
				errorInfo = Properties.Resources.USERKEY_EXPORT_NoDataFound;
				return false;
			}

			// Validate start/end time value by the trace source
			double fromTime = StartTime;
			double toTime = EndTime;
			if (fromTime > toTime)
			{
				// Swap begin/end
				double temp = fromTime;
				fromTime = toTime;
				toTime = temp;
			}

			if (toTime == fromTime)
			{
				errorInfo = Properties.Resources.USERKEY_EXPORT_NoDataFoundStarEndTimeTheSame;
				return false;
			}

			errorInfo = string.Empty;
			return true;
		}
		#endregion

		#region IExportResampleSerializationCallback Members

		ExportResampleStyle IExportResampleSerializationCallback.SyncResampleStyle
		{
			get
			{
				return _syncResampleStyle;
			}
			set
			{
				_syncResampleStyle = value;
			}
		}

		double IExportResampleSerializationCallback.SyncResampleCustomRate
		{
			get
			{
				return _syncResampleCustomRate;
			}
			set
			{
				_syncResampleCustomRate = value;
			}
		}

		ExportResampleAsyncStyle IExportResampleSerializationCallback.AsyncResampleStyle
		{
			get
			{
				return _asyncResampleStyle;
			}
			set
			{
				_asyncResampleStyle = value;
			}
		}

		double IExportResampleSerializationCallback.AsyncResampleCustomRate
		{
			get
			{
				return _asyncResampleCustomRate;
			}
			set
			{
				_asyncResampleCustomRate = value;
			}
		}
		#endregion
	}

	/// <summary>
	/// Execute reads only dataSrcName; ParameterVerification checks dataSrc on the first entry.
	/// </summary>
	public struct TraceDataInfo
	{
		/// <summary>
		/// Data source
		/// </summary>
		public IDataSrc dataSrc;

		/// <summary>
		/// Data source name
		/// </summary>
		public string dataSrcName;

		public TraceDataInfo(string dataSourceName, IDataSrc dataSrc)
		{
			// Assigning default sets every field first, and then the two values are stored.
			this = default(TraceDataInfo);
			this.dataSrcName = dataSourceName;
			this.dataSrc = dataSrc;
		}
	}
}
