/*
 * Shows five check boxes that edit a working copy of the default optional formula set held by
 * Preferences, and writes that copy back only when Apply is called. The constructor copies the
 * preference list into an ObservableCollection. That collection's CollectionChanged event and the
 * preference change notification both lead to SetupUI, which ticks each box by membership in the
 * collection, while each box's CheckedChanged handler adds or removes its own formula. Because
 * SetupUI only sets a box to match membership, the handlers it triggers find nothing to change, so
 * the two directions do not loop. Default swaps in a factory set, and disposal detaches every
 * handler and drops the collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Perception.Common;
using Perception.Common.Helpers;
using Perception.Controls.Extended_Controls;
using Perception.Core;
using Perception.Core.ExtensionMethods;
using Perception.Core.Property;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;

namespace Perception.PowerWizard {
	public class OptionalAnalysisPreferencesSettings : UserControl {
		#region Private Member Variables
		/// <summary>
		/// Working set edited by the boxes; AddRemoveOptionalFormulas keeps it free of duplicates,
		/// and it is null only after disposal.
		/// </summary>
		private ObservableCollection<PWOptionalFormulas> _optionalFormulas;
		private CheckBox cbFormulaFundamentalRMS;
		private CheckBox cbFormulaPhiAndCosPhi;
		private CheckBox cbFormulaPhasors;
		private CheckBox cbFormulaSpaceVectors;
		private System.ComponentModel.IContainer components;
		private PictureBox pbFormulaPhiAndCosPhi;
		private ToolTip toolTip;
		private TransparentLinedLabel tllFormulas;
		private PictureBox pbFormulaFundamentalRMS;
		protected CheckBox cbFormulaHarmonicAnalysis;
		#endregion

		#region Constructor and Disposer
		public OptionalAnalysisPreferencesSettings() {
			InitializeComponent();
			InitUI();

			// The ObservableCollection constructor copies the preference list, so ticking boxes
			// changes nothing in Preferences until Apply.
			SetOptionalFormulas(new ObservableCollection<PWOptionalFormulas>(Preferences.Instance.OptionalFormulasDefault));
			SetupUI();
			// Handlers are attached only after the boxes hold their initial state, so setting that
			// state does not run AddRemoveOptionalFormulas.
			HookUIControls();

			PropertyChanged.HookPropertyChanged(Preferences.Instance, OnPreferencesPropertyChanged);

			Disposed += OnDisposed;
		}

		private void OnDisposed(object sender, EventArgs e) {
			// Handlers come off first, so clearing the set below unchecks the boxes without any
			// handler touching a collection.
			UnhookUIControls();
			SetOptionalFormulas(null);

			PropertyChanged.UnhookPropertyChanged(Preferences.Instance, OnPreferencesPropertyChanged);
		}

		private void InitUI() {
			this.InvokeOnUI(() => {
				tllFormulas.LineColor = ColorHelper.SELDAVIK_DARK_BLUE;
				tllFormulas.LineShadowColor = ColorHelper.SELDAVIK_NAVY_BLUE;

				//initialize the Picture Boxes to the information icons
				pbFormulaFundamentalRMS.BackgroundImage = ImageHelper.GetResizedImageFromIcon(StandardIcons.VistaInformation, 16, 16);
				pbFormulaPhiAndCosPhi.BackgroundImage = ImageHelper.GetResizedImageFromIcon(StandardIcons.VistaInformation, 16, 16);

				toolTip.SetToolTip(cbFormulaFundamentalRMS, Resources.IDS_TOOLTIP_FORMULA_FUNDAMENTALRMS);
				toolTip.SetToolTip(pbFormulaFundamentalRMS, Resources.IDS_TOOLTIP_LATENCY);

				// The platform newline is passed as the format argument, so a {0} in the resource
				// text becomes a line break.
				string tooltip = string.Format(Resources.IDS_TOOLTIP_FORMULA_PHIANDCOSPHI, Environment.NewLine);
				toolTip.SetToolTip(cbFormulaPhiAndCosPhi, tooltip);
				toolTip.SetToolTip(pbFormulaPhiAndCosPhi, Resources.IDS_TOOLTIP_LATENCY);

				tooltip = string.Format(Resources.IDS_TOOLTIP_FORMULA_PHASORS, Environment.NewLine);
				toolTip.SetToolTip(cbFormulaPhasors, tooltip);

				tooltip = string.Format(Resources.IDS_TOOLTIP_FORMULA_SPACEVECTORS, Environment.NewLine);
				toolTip.SetToolTip(cbFormulaSpaceVectors, tooltip);
			});
		}
		#endregion

		protected virtual void SetupUI() {
			var optionalFormulas = _optionalFormulas;
			// With a null set, as after disposal, the ?? false fallback leaves every box
			// unchecked.
			cbFormulaFundamentalRMS.Checked = optionalFormulas?.Contains(PWOptionalFormulas.FundamentalRMS) ?? false;
			cbFormulaPhiAndCosPhi.Checked = optionalFormulas?.Contains(PWOptionalFormulas.PhiAndCosPhi) ?? false;
			cbFormulaPhasors.Checked = optionalFormulas?.Contains(PWOptionalFormulas.AnglesToFirstVoltage) ?? false;
			cbFormulaSpaceVectors.Checked = optionalFormulas?.Contains(PWOptionalFormulas.SpaceVectors) ?? false;
			cbFormulaHarmonicAnalysis.Checked = optionalFormulas?.Contains(PWOptionalFormulas.HarmonicAnlysis) ?? false;

			// Phasors can only be changed while Phi and Cos Phi is ticked. Disabling the box does
			// not untick it, so AnglesToFirstVoltage can stay in the set.
			cbFormulaPhasors.Enabled = cbFormulaPhiAndCosPhi.Checked;
		}

		/// <summary>
		/// Adding a formula that is already present, or removing one that is absent, changes
		/// nothing. For example, if SetupUI ticks SpaceVectors while the set is {FundamentalRMS,
		/// SpaceVectors}, the handler finds the formula present and adds nothing, so no
		/// CollectionChanged event is raised.
		/// </summary>
		private void AddRemoveOptionalFormulas(PWOptionalFormulas optionalFormula, bool add) {
			ObservableCollection<PWOptionalFormulas> optionalFormulas = _optionalFormulas;
			if (optionalFormulas == null) {
				return;
			}

			if (add) {
				if (!optionalFormulas.Contains(optionalFormula)) {
					optionalFormulas.Add(optionalFormula);
				}
			} else {
				optionalFormulas.Remove(optionalFormula);
			}
		}

		private void SetOptionalFormulas(ObservableCollection<PWOptionalFormulas> optionalFormulas) {
			// The old collection is detached first so that, once replaced, it can no longer
			// refresh this control.
			if (_optionalFormulas != null) {
				_optionalFormulas.CollectionChanged -= OptionalFormulas_CollectionChanged;
			}

			_optionalFormulas = optionalFormulas;

			if (_optionalFormulas != null) {
				_optionalFormulas.CollectionChanged += OptionalFormulas_CollectionChanged;
			}

			SetupUI();
		}

		private void HookUIControls() {
			cbFormulaFundamentalRMS.CheckedChanged += cbFormulaFundamentalRMS_CheckedChanged;
			cbFormulaPhiAndCosPhi.CheckedChanged += cbFormulaPhiAndCosPhi_CheckedChanged;
			cbFormulaPhasors.CheckedChanged += cbFormulaPhasors_CheckedChanged;
			cbFormulaSpaceVectors.CheckedChanged += cbFormulaSpaceVectors_CheckedChanged;
			cbFormulaHarmonicAnalysis.CheckedChanged += this.CbFormulaHarmonicAnalysis_CheckedChanged;
		}

		private void UnhookUIControls() {
			cbFormulaFundamentalRMS.CheckedChanged -= cbFormulaFundamentalRMS_CheckedChanged;
			cbFormulaPhiAndCosPhi.CheckedChanged -= cbFormulaPhiAndCosPhi_CheckedChanged;
			cbFormulaPhasors.CheckedChanged -= cbFormulaPhasors_CheckedChanged;
			cbFormulaSpaceVectors.CheckedChanged -= cbFormulaSpaceVectors_CheckedChanged;
			this.cbFormulaHarmonicAnalysis.CheckedChanged -= this.CbFormulaHarmonicAnalysis_CheckedChanged;
		}

		private void OptionalFormulas_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			SetupUI();
		}

		#region Formula UI event handler functions

		private void cbFormulaFundamentalRMS_CheckedChanged(object sender, EventArgs e) {
			AddRemoveOptionalFormulas(PWOptionalFormulas.FundamentalRMS, cbFormulaFundamentalRMS.Checked);
		}

		private void cbFormulaPhiAndCosPhi_CheckedChanged(object sender, EventArgs e) {
			AddRemoveOptionalFormulas(PWOptionalFormulas.PhiAndCosPhi, cbFormulaPhiAndCosPhi.Checked);
			// Phasors follows the Phi box only in its Enabled state; its own tick and set
			// membership stay as they are.
			cbFormulaPhasors.Enabled = cbFormulaPhiAndCosPhi.Checked;
		}

		private void cbFormulaPhasors_CheckedChanged(object sender, EventArgs e) {
			AddRemoveOptionalFormulas(PWOptionalFormulas.AnglesToFirstVoltage, cbFormulaPhasors.Checked);
		}

		private void cbFormulaSpaceVectors_CheckedChanged(object sender, EventArgs e) {
			AddRemoveOptionalFormulas(PWOptionalFormulas.SpaceVectors, cbFormulaSpaceVectors.Checked);
		}

		private void CbFormulaHarmonicAnalysis_CheckedChanged(object sender, EventArgs e) {
			AddRemoveOptionalFormulas(PWOptionalFormulas.HarmonicAnlysis, cbFormulaHarmonicAnalysis.Checked);
		}
		#endregion

		private void OnPreferencesPropertyChanged(object sender, PropertyChangedEventArgs e) {
			// Only the formula default matters here. SetupUI redraws from the working set in
			// _optionalFormulas, not from the new preference value.
			if (e.PropertyName == nameof(Preferences.OptionalFormulasDefault)) {
				SetupUI();
			}
		}

		public void Apply() {
			// A new List is assigned, so Preferences does not share the working collection.
			// _optionalFormulas must be non-null here, because the List constructor throws on
			// null.
			Preferences.Instance.OptionalFormulasDefault = new List<PWOptionalFormulas>(_optionalFormulas);
		}

		public void Default() {
			// Factory values replace the working set and refresh the boxes; Preferences is
			// untouched until Apply.
			SetOptionalFormulas(new ObservableCollection<PWOptionalFormulas>(Preferences.OptionalFormulasFactoryDefault));
		}

		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			// components owns the ToolTip created in InitializeComponent, so disposing it releases
			// the tooltip as well.
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionalAnalysisPreferencesSettings));
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.cbFormulaFundamentalRMS = new System.Windows.Forms.CheckBox();
			this.cbFormulaPhiAndCosPhi = new System.Windows.Forms.CheckBox();
			this.cbFormulaPhasors = new System.Windows.Forms.CheckBox();
			this.cbFormulaSpaceVectors = new System.Windows.Forms.CheckBox();
			this.pbFormulaPhiAndCosPhi = new System.Windows.Forms.PictureBox();
			this.pbFormulaFundamentalRMS = new System.Windows.Forms.PictureBox();
			this.cbFormulaHarmonicAnalysis = new System.Windows.Forms.CheckBox();
			this.tllFormulas = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
			((System.ComponentModel.ISupportInitialize)(this.pbFormulaPhiAndCosPhi)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbFormulaFundamentalRMS)).BeginInit();
			this.SuspendLayout();
			// 
			// cbFormulaFundamentalRMS
			// 
			resources.ApplyResources(this.cbFormulaFundamentalRMS, "cbFormulaFundamentalRMS");
			this.cbFormulaFundamentalRMS.Name = "cbFormulaFundamentalRMS";
			// 
			// cbFormulaPhiAndCosPhi
			// 
			resources.ApplyResources(this.cbFormulaPhiAndCosPhi, "cbFormulaPhiAndCosPhi");
			this.cbFormulaPhiAndCosPhi.Name = "cbFormulaPhiAndCosPhi";
			// 
			// cbFormulaPhasors
			// 
			resources.ApplyResources(this.cbFormulaPhasors, "cbFormulaPhasors");
			this.cbFormulaPhasors.Name = "cbFormulaPhasors";
			// 
			// cbFormulaSpaceVectors
			// 
			resources.ApplyResources(this.cbFormulaSpaceVectors, "cbFormulaSpaceVectors");
			this.cbFormulaSpaceVectors.Name = "cbFormulaSpaceVectors";
			// 
			// pbFormulaPhiAndCosPhi
			// 
			resources.ApplyResources(this.pbFormulaPhiAndCosPhi, "pbFormulaPhiAndCosPhi");
			this.pbFormulaPhiAndCosPhi.Name = "pbFormulaPhiAndCosPhi";
			this.pbFormulaPhiAndCosPhi.TabStop = false;
			// 
			// pbFormulaFundamentalRMS
			// 
			resources.ApplyResources(this.pbFormulaFundamentalRMS, "pbFormulaFundamentalRMS");
			this.pbFormulaFundamentalRMS.Name = "pbFormulaFundamentalRMS";
			this.pbFormulaFundamentalRMS.TabStop = false;
			// 
			// cbFormulaHarmonicAnalysis
			// 
			resources.ApplyResources(this.cbFormulaHarmonicAnalysis, "cbFormulaHarmonicAnalysis");
			this.cbFormulaHarmonicAnalysis.Name = "cbFormulaHarmonicAnalysis";
			// 
			// tllFormulas
			// 
			resources.ApplyResources(this.tllFormulas, "tllFormulas");
			this.tllFormulas.Name = "tllFormulas";
			// 
			// OptionalAnalysisPreferencesSettings
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.cbFormulaHarmonicAnalysis);
			this.Controls.Add(this.pbFormulaFundamentalRMS);
			this.Controls.Add(this.cbFormulaSpaceVectors);
			this.Controls.Add(this.cbFormulaPhasors);
			this.Controls.Add(this.cbFormulaPhiAndCosPhi);
			this.Controls.Add(this.cbFormulaFundamentalRMS);
			this.Controls.Add(this.tllFormulas);
			this.Controls.Add(this.pbFormulaPhiAndCosPhi);
			this.Name = "OptionalAnalysisPreferencesSettings";
			((System.ComponentModel.ISupportInitialize)(this.pbFormulaPhiAndCosPhi)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbFormulaFundamentalRMS)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
