/*
 * Edits the mechanical side of a setup: it hosts child editors for span, filter, additional and
 * invert settings, and builds torque and speed transducer tables from the setup's channels.
 * SetupControl is the entry point; it swaps the setup, its four channel lists and the hardware
 * manager, each by unhooking the old object before hooking the new, then configures the child
 * editors and rebuilds the UI. The UseUniqueTransducers preference switches each table between one
 * combined search control in row 0 and one row per channel. Editing is allowed only while the
 * acquisition state is Idle. Setup info changes rebuild the tables, and channel Sensor changes
 * update the search text. Disposal passes null to every setter so no source keeps this control
 * alive.
 */
namespace Perception.PowerWizard
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using Perception.Common;
	using Perception.Common.ExtensionMethods;
	using Perception.Common.Helpers;
	using Perception.Controls;
	using Perception.Controls.Extended_Controls;
	using Perception.Controls.Search;
	using Perception.Core;
	using Perception.Core.Extensions;
	using Perception.Core.Property;
	using Perception.PowerWizard.Data;
	using Perception.PowerWizard.Interfaces;
	using Perception.PowerWizard.Properties;

	/// <summary>
	/// Row 0 of each transducer table holds the combined label and search control from the designer
	/// code; every loop over per-channel rows starts at row 1 so that row survives each rebuild.
	/// </summary>
	public class MechanicalConfigSetupProperties : UserControl
	{
		/// <summary>
		/// Replaced only through SetConfigSetup, so its PropertyChanged and Disposing handlers move
		/// with it.
		/// </summary>
		private IPWMechanicalConfigSetup _mechanicalConfigSetup;
		private IPWHardwareManager _powerWizardHardwareManager;
		/// <summary>
		/// The four channel lists are stored so the handlers added to their channels can later be
		/// removed from these same list instances, even after the setup returns different lists for
		/// new info.
		/// </summary>
		private IReadOnlyList<IPWChannel> _digitalSpeedChannels;
		private IReadOnlyList<IPWChannel> _analogSpeedChannels;
		private IReadOnlyList<IPWChannel> _digitalTorqueChannels;
		private IReadOnlyList<IPWChannel> _analogTorqueChannels;
		/// <summary>
		/// Collapse flags for the three sections; false means expanded, which InitUI sets at start.
		/// </summary>
		private bool _transducersSpeedCollapsed;
		private bool _transducersTorqueCollapsed;
		private bool _spanCollapsed;

		/// <summary>
		/// Designer container; it owns the tooltip and is disposed in Dispose.
		/// </summary>
		private IContainer components;
		private ToolTip toolTip;
		private Panel pnlSpan;
		private TransparentLinedLabel tllSpan;
		private Panel pnlTransducer_Torque;
		private TransparentLinedLabel tllTransducer_Torque;
		private Panel pnlTransducer_Speed;
		protected TransparentLinedLabel tllTransducer_Speed;
		private MechanicalSpanProperties mechanicalSpanProperties;
		private Button cbTorque;
		private Button cbSpeed;
		private MechanicalFilterProperties mechanicalFilterProperties;
		private MechanicalAdditionalProperties mechanicalAdditionalProperties;
		private TableLayoutPanel tlpTransducer_Torque_Setup;
		private DoubleBufferedTableLayoutPanel tlpTransducer_Torque;
		private SearchControl scTransducersTorque;
		private Label lblTransducersTorques;
		private TableLayoutPanel tlpTransducer_Speed_Setup;
		private DoubleBufferedTableLayoutPanel tlpTransducer_Speed;
		private SearchControl scTransducersSpeeds;
		private Label lblTransducersSpeeds;
		private MechanicalTorqueInvertProperties mechanicalTorqueInvertProperties;
		private MechanicalSpeedInvertProperties mechanicalSpeedInvertProperties;
		private Panel pnlHeaderSpan;
		private Panel pnlHeaderTorqueTransducer;
		private Panel pnlHeaderSpeedTransducer;
		private Button cbSpan;

		/// <summary>
		/// The SetupControl(null, null) call puts the control in its empty state: filter and
		/// additional editors hidden, both transducer panels hidden with a single row, and the
		/// tables disabled. The Disposed, preference and click handlers are hooked only after that.
		/// </summary>
		public MechanicalConfigSetupProperties()
		{
			this.InitializeComponent();

			// Double buffering with painting done in WM_PAINT reduces flicker while rows are
			// rebuilt; ResizeRedraw is turned off so a resize does not force a full repaint.
			this.SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
			this.SetStyle(ControlStyles.ResizeRedraw, false);
			this.InitUI();
			this.SetupControl(null, null);

			this.Disposed += this.OnDisposed;

			Preferences.Instance.HookPropertyChanged(this.OnPreferencesPropertyChanged);
			this.HookUIControls();
		}

		/// <summary>
		/// Mirrors the constructor: passing null to each setter unhooks the old setup, its channel
		/// lists and the hardware manager.
		/// </summary>
		private void OnDisposed(object sender, EventArgs e)
		{
			Preferences.Instance.UnhookPropertyChanged(this.OnPreferencesPropertyChanged);
			this.UnHookUIControls();

			this.SetPowerWizardHardwareManager(null);
			this.SetConfigSetupChannels(null);
			this.SetConfigSetup(null);
		}

		/// <summary>
		/// Order matters: the setup field must be set before the child editors and SetupUI read it,
		/// and the hardware manager must be set before SetupUI passes it to SetEnabledUI. A null
		/// powerWizardSetup leaves the manager null, so the tables stay locked.
		/// </summary>
		internal void SetupControl(IPWMechanicalConfigSetup mechanicalConfigSetup, IPWSetup powerWizardSetup)
		{
			this.SetConfigSetup(mechanicalConfigSetup);
			this.SetConfigSetupChannels(mechanicalConfigSetup);
			this.SetPowerWizardHardwareManager(powerWizardSetup?.PowerWizardHardwareManager);

			this.mechanicalSpanProperties.SetupControl(this._mechanicalConfigSetup);
			this.mechanicalFilterProperties.SetupControl(this._mechanicalConfigSetup, powerWizardSetup);
			this.mechanicalAdditionalProperties.SetupControl(this._mechanicalConfigSetup, powerWizardSetup);
			this.mechanicalTorqueInvertProperties.SetupControl(this._mechanicalConfigSetup, powerWizardSetup);
			this.mechanicalSpeedInvertProperties.SetupControl(this._mechanicalConfigSetup, powerWizardSetup);

			this.SetupUI(this._mechanicalConfigSetup, this._powerWizardHardwareManager);
		}

		/// <summary>
		/// Unhooks before assigning, so the old object loses this control's handlers; calling this
		/// again with the same instance unhooks and rehooks it, leaving one subscription instead of
		/// two.
		/// </summary>
		private void SetConfigSetup(IPWMechanicalConfigSetup mechanicalConfigSetup)
		{
			this.UnhookConfigSetup(this._mechanicalConfigSetup);

			this._mechanicalConfigSetup = mechanicalConfigSetup;

			this.HookConfigSetup(this._mechanicalConfigSetup);
		}

		/// <summary>
		/// Each list is fetched fresh from the setup; with a null setup all four become null and
		/// the hook step does nothing.
		/// </summary>
		private void SetConfigSetupChannels(IPWMechanicalConfigSetup mechanicalConfigSetup)
		{
			this.UnhookConfigSetupChannels(this._digitalSpeedChannels, this._analogSpeedChannels, this._digitalTorqueChannels, this._analogTorqueChannels);

			this._digitalSpeedChannels = mechanicalConfigSetup?.GetChannels(PWChannelType.DigitalSpeed);
			this._analogSpeedChannels = mechanicalConfigSetup?.GetChannels(PWChannelType.AnalogSpeed);
			this._digitalTorqueChannels = mechanicalConfigSetup?.GetChannels(PWChannelType.DigitalTorque);
			this._analogTorqueChannels = mechanicalConfigSetup?.GetChannels(PWChannelType.AnalogTorque);

			this.HookConfigSetupChannels(this._digitalSpeedChannels, this._analogSpeedChannels, this._digitalTorqueChannels, this._analogTorqueChannels);
		}

		private void SetPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
		{
			this.UnhookPowerWizardHardwareManager(this._powerWizardHardwareManager);

			this._powerWizardHardwareManager = powerWizardHardwareManager;

			this.HookPowerWizardHardwareManager(this._powerWizardHardwareManager);
		}

		/// <summary>
		/// Digital takes precedence: a digital count above zero selects the digital list, and
		/// otherwise the analog list is used even if its own count is zero. A missing setup or info
		/// makes the lifted comparison with null false, so all four flags are false. Example:
		/// DigitalTorqueChannelCount 0 and AnalogTorqueChannelCount 2 fill the torque table with
		/// the AnalogTorque channels.
		/// </summary>
		private void SetupUI(IPWMechanicalConfigSetup mechanicalSetup, IPWHardwareManager powerWizardHardwareManager)
		{
			this.InvokeOnUI(() =>
			{
				var digitalTorque = mechanicalSetup?.ConfigSetupInfo?.Requirements.GetCapability(PWCapsInt.DigitalTorqueChannelCount) > 0;
				var digitalSpeed = mechanicalSetup?.ConfigSetupInfo?.Requirements.GetCapability(PWCapsInt.DigitalSpeedChannelCount) > 0;
				var analogTorque = mechanicalSetup?.ConfigSetupInfo?.Requirements.GetCapability(PWCapsInt.AnalogTorqueChannelCount) > 0;
				var analogSpeed = mechanicalSetup?.ConfigSetupInfo?.Requirements.GetCapability(PWCapsInt.AnalogSpeedChannelCount) > 0;

				// The filter editor appears when at least one of the four channel kinds is
				// required.
				this.mechanicalFilterProperties.Visible = digitalTorque || digitalSpeed || analogTorque || analogSpeed;

				var referencePulseOrMarker = mechanicalSetup?.ConfigSetupInfo?.Requirements.GetCapability(PWCapsBool.UseDigitalSpeedPosition) == true;

				// Needs both the setup capability and the user preference;
				// OnPreferencesPropertyChanged recomputes this same expression when the preference
				// changes.
				this.mechanicalAdditionalProperties.Visible = referencePulseOrMarker && this.ShowReferencePulseAndPosition;

				IReadOnlyList<IPWChannel> torqueChannels = null;

				if (digitalTorque)
				{
					torqueChannels = mechanicalSetup?.GetChannels(PWChannelType.DigitalTorque);
				}
				else
				{
					torqueChannels = mechanicalSetup?.GetChannels(PWChannelType.AnalogTorque);
				}

				IReadOnlyList<IPWChannel> speedChannels = null;

				if (digitalSpeed)
				{
					speedChannels = mechanicalSetup?.GetChannels(PWChannelType.DigitalSpeed);
				}
				else
				{
					speedChannels = mechanicalSetup?.GetChannels(PWChannelType.AnalogSpeed);
				}

				this.FillTorqueTransducersUI(torqueChannels);
				this.FillSpeedTransducersUI(speedChannels);

				// Applied after both tables are filled, because these setters toggle the
				// visibility of rows that must already exist and, in combined mode, refresh the
				// combined search control.
				this.TransducersTorqueAdvanced = this.UseUniqueTransducers;
				this.TransducersSpeedAdvanced = this.UseUniqueTransducers;

				// This keeps the tables locked unless the acquisition state is Idle.
				this.SetEnabledUI(mechanicalSetup, powerWizardHardwareManager);
			});
		}

		/// <summary>
		/// Runs once from the constructor. Assigning the three collapse properties rather than
		/// their fields also sets the button images and section visibility to the expanded state.
		/// </summary>
		private void InitUI()
		{
			this.InvokeOnUI(() =>
			{
				this.scTransducersTorque.SearchText = Resources.IDS_TRANSDUCER_CUEBANNER;
				this.scTransducersSpeeds.SearchText = Resources.IDS_TRANSDUCER_CUEBANNER;

				this.SpanCollapsed = false;
				this.TransducersTorqueCollapsed = false;
				this.TransducersSpeedCollapsed = false;

				this.lblTransducersTorques.BackColor = ColorHelper.SELDAVIK_SILVER_GRAY;
				this.lblTransducersTorques.ForeColor = Color.White;

				this.lblTransducersSpeeds.BackColor = ColorHelper.SELDAVIK_SILVER_GRAY;
				this.lblTransducersSpeeds.ForeColor = Color.White;

				this.toolTip.SetToolTip(this.tllSpan, Resources.IDS_TOOLTIP_SPAN);
				this.toolTip.SetToolTip(this.cbSpan, Resources.IDS_TOOLTIP_SPAN_COLLAPSE_EXPAND);

				this.toolTip.SetToolTip(this.tllTransducer_Torque, Resources.IDS_TOOLTIP_TRANSDUCER_TORQUES);
				this.toolTip.SetToolTip(this.cbTorque, Resources.IDS_TOOLTIP_TRANSDUCER_COLLAPSE_EXPAND);
				// Environment.NewLine is passed as the first format argument of the resource
				// string.
				this.toolTip.SetToolTip(this.lblTransducersTorques, string.Format(Resources.IDS_TOOLTIP_TRANSDUCER_TORQUE_ALL, Environment.NewLine));
				this.toolTip.SetToolTip(this.scTransducersTorque, string.Format(Resources.IDS_TOOLTIP_TRANSDUCER_TORQUE_ALL, Environment.NewLine));

				this.toolTip.SetToolTip(this.tllTransducer_Speed, Resources.IDS_TOOLTIP_TRANSDUCER_SPEEDS);
				this.toolTip.SetToolTip(this.cbSpeed, Resources.IDS_TOOLTIP_TRANSDUCER_COLLAPSE_EXPAND);
				this.toolTip.SetToolTip(this.lblTransducersSpeeds, string.Format(Resources.IDS_TOOLTIP_TRANSDUCER_SPEED_ALL, Environment.NewLine));
				this.toolTip.SetToolTip(this.scTransducersSpeeds, string.Format(Resources.IDS_TOOLTIP_TRANSDUCER_SPEED_ALL, Environment.NewLine));
			});
		}

		/// <summary>
		/// Rebuilds the torque table in three steps: dispose the old per-channel rows, add one row
		/// per channel after row 0, then give the combined search control a new provider. A null
		/// list hides the whole torque panel and leaves only row 0.
		/// </summary>
		private void FillTorqueTransducersUI(IReadOnlyList<IPWChannel> torqueChannels)
		{
			this.InvokeOnUI(() =>
			{
				this.pnlTransducer_Torque.Visible = (torqueChannels != null);

				// Old rows are read before RowCount is changed below; each row's provider, label,
				// bold font and search control were created by CreateTransducerRow for this table
				// alone, so they are disposed here.
				for (int rowIndex = 1; rowIndex < this.tlpTransducer_Torque.RowCount; rowIndex++)
				{
					var label = this.tlpTransducer_Torque.GetControlFromPosition(0, rowIndex) as Label;
					var search = this.tlpTransducer_Torque.GetControlFromPosition(1, rowIndex) as SearchControl;

					search?.SearchControlInfoProvider?.Dispose();

					this.tlpTransducer_Torque.Controls.Remove(label);
					this.tlpTransducer_Torque.Controls.Remove(search);
					// The font is taken before the label is disposed, because each label got its
					// own bold font in CreateTransducerRow.
					var labelFont = label?.Font;
					label?.Dispose();
					labelFont?.Dispose();
					search?.Dispose();
				}

				// Disposed before a new provider replaces it below.
				this.scTransducersTorque.SearchControlInfoProvider?.Dispose();

				if (torqueChannels != null)
				{
					// Row 0 is the combined row, so N channels need N + 1 rows; an empty list
					// gives RowCount 1.
					this.tlpTransducer_Torque.RowCount = torqueChannels.Count + 1;

					for (int rowIndex = 0; rowIndex < torqueChannels.Count; rowIndex++)
					{
						var torqueChannel = torqueChannels[rowIndex];

						// rowIndex + 65 maps index 0 to 'A', 1 to 'B' and so on, so three channels
						// named X, Y and Z become "M_A (X)", "M_B (Y)" and "M_C (Z)"; a single
						// channel drops the letter and becomes "M (X)".
						var channelName = $"M_{(char)(rowIndex + 65)} ({torqueChannel?.Name})";

						if (torqueChannels.Count == 1)
						{
							channelName = $"M ({torqueChannel?.Name})";
						}

						// A row's provider type follows the channel's own interface, while the
						// combined provider below follows the capability count.
						if (torqueChannel is IPWDigitalTorqueChannel)
						{
							// The visibility passed here is overridden when SetupUI sets
							// TransducersTorqueAdvanced right after this fill.
							CreateTransducerRow(this.tlpTransducer_Torque, torqueChannel, PWChannelType.DigitalTorque, rowIndex + 1, channelName, this.TransducersTorqueCollapsed, out Label channelLabel, out SearchControl channelSearchControl);

							this.toolTip.SetToolTip(channelLabel, string.Format(Resources.IDS_TOOLTIP_TRANSDUCER_TORQUE, channelName, Environment.NewLine));
							this.toolTip.SetToolTip(channelSearchControl, string.Format(Resources.IDS_TOOLTIP_TRANSDUCER_TORQUE, channelName, Environment.NewLine));
						}
						else
						{
							CreateTransducerRow(this.tlpTransducer_Torque, torqueChannel, PWChannelType.AnalogTorque, rowIndex + 1, channelName, this.TransducersTorqueCollapsed, out Label channelLabel, out SearchControl channelSearchControl);

							this.toolTip.SetToolTip(channelLabel, string.Format(Resources.IDS_TOOLTIP_TRANSDUCER_TORQUE, channelName, Environment.NewLine));
							this.toolTip.SetToolTip(channelSearchControl, string.Format(Resources.IDS_TOOLTIP_TRANSDUCER_TORQUE, channelName, Environment.NewLine));
						}
					}
				}
				else
				{
					this.tlpTransducer_Torque.RowCount = 1;
				}

				// Same digital-first rule as SetupUI; the combined provider receives the whole
				// list, which may be null.
				if (this._mechanicalConfigSetup?.ConfigSetupInfo?.Requirements?.GetCapability(PWCapsInt.DigitalTorqueChannelCount) > 0)
				{
					this.scTransducersTorque.SearchControlInfoProvider = new PowerWizardChannelsSearchControlProvider(torqueChannels, PWChannelType.DigitalTorque);
				}
				else
				{
					this.scTransducersTorque.SearchControlInfoProvider = new PowerWizardChannelsSearchControlProvider(torqueChannels, PWChannelType.AnalogTorque);
				}
			});
		}

		/// <summary>
		/// Same steps as FillTorqueTransducersUI for the speed table, with n instead of M in the
		/// names, so two channels named X and Y become "n_A (X)" and "n_B (Y)".
		/// </summary>
		private void FillSpeedTransducersUI(IReadOnlyList<IPWChannel> speedChannels)
		{
			this.InvokeOnUI(() =>
			{
				this.pnlTransducer_Speed.Visible = (speedChannels != null);

				for (int rowIndex = 1; rowIndex < this.tlpTransducer_Speed.RowCount; rowIndex++)
				{
					var label = this.tlpTransducer_Speed.GetControlFromPosition(0, rowIndex) as Label;
					var search = this.tlpTransducer_Speed.GetControlFromPosition(1, rowIndex) as SearchControl;

					search?.SearchControlInfoProvider?.Dispose();

					this.tlpTransducer_Speed.Controls.Remove(label);
					this.tlpTransducer_Speed.Controls.Remove(search);
					var labelFont = label?.Font;
					label?.Dispose();
					labelFont?.Dispose();
					search?.Dispose();
				}

				this.scTransducersSpeeds.SearchControlInfoProvider?.Dispose();

				if (speedChannels != null)
				{
					this.tlpTransducer_Speed.RowCount = speedChannels.Count + 1;

					for (int rowIndex = 0; rowIndex < speedChannels.Count; rowIndex++)
					{
						var speedChannel = speedChannels[rowIndex];

						var channelName = $"n_{(char)(rowIndex + 65)} ({speedChannel?.Name})";

						if (speedChannels.Count == 1)
						{
							channelName = $"n ({speedChannel?.Name})";
						}

						if (speedChannel is IPWDigitalSpeedChannel)
						{
							CreateTransducerRow(this.tlpTransducer_Speed, speedChannel, PWChannelType.DigitalSpeed, rowIndex + 1, channelName, this.TransducersSpeedCollapsed, out Label channelLabel, out SearchControl channelSearchControl);

							this.toolTip.SetToolTip(channelLabel, string.Format(Resources.IDS_TOOLTIP_TRANSDUCER_SPEED, channelName, Environment.NewLine));
							this.toolTip.SetToolTip(channelSearchControl, string.Format(Resources.IDS_TOOLTIP_TRANSDUCER_SPEED, channelName, Environment.NewLine));
						}
						else
						{
							CreateTransducerRow(this.tlpTransducer_Speed, speedChannel, PWChannelType.AnalogSpeed, rowIndex + 1, channelName, this.TransducersSpeedCollapsed, out Label channelLabel, out SearchControl channelSearchControl);

							this.toolTip.SetToolTip(channelLabel, string.Format(Resources.IDS_TOOLTIP_TRANSDUCER_SPEED, channelName, Environment.NewLine));
							this.toolTip.SetToolTip(channelSearchControl, string.Format(Resources.IDS_TOOLTIP_TRANSDUCER_SPEED, channelName, Environment.NewLine));
						}
					}
				}
				else
				{
					this.tlpTransducer_Speed.RowCount = 1;
				}

				if (this._mechanicalConfigSetup?.ConfigSetupInfo?.Requirements?.GetCapability(PWCapsInt.DigitalSpeedChannelCount) > 0)
				{
					this.scTransducersSpeeds.SearchControlInfoProvider = new PowerWizardChannelsSearchControlProvider(speedChannels, PWChannelType.DigitalSpeed);
				}
				else
				{
					this.scTransducersSpeeds.SearchControlInfoProvider = new PowerWizardChannelsSearchControlProvider(speedChannels, PWChannelType.AnalogSpeed);
				}
			});
		}

		/// <summary>
		/// Copies a channel's new sensor into the search controls. In per-channel mode the loop
		/// starts at row 1 and only the control tagged with the sending channel changes. In
		/// combined mode it starts at row 0 and every search control, the combined one included,
		/// gets the sender's sensor, so with three channels a change on the second sets all four
		/// boxes.
		/// </summary>
		private void SetSearchControlTextUI(IPWChannel sender, TableLayoutPanel transducerPanel, bool transducersAdvanced)
		{
			this.InvokeOnUI(() =>
			{
				for (int rowIndex = transducersAdvanced ? 1 : 0; rowIndex < transducerPanel.RowCount; rowIndex++)
				{
					var search = transducerPanel.GetControlFromPosition(1, rowIndex) as SearchControl;

					// The cast binds before the equality test, so the row's tagged channel is
					// compared with the sender by reference.
					if (search?.Tag as IPWChannel == sender || !transducersAdvanced)
					{
						search.SetText(sender.Sensor);
					}
				}
			});
		}

		/// <summary>
		/// Builds one channel row: a bold label in column 0 and a search control in column 1 whose
		/// Tag holds the channel, which SetSearchControlTextUI uses to find the row again. The
		/// label's font and the search provider belong to this row and are disposed when the table
		/// is refilled.
		/// </summary>
		private static void CreateTransducerRow(DoubleBufferedTableLayoutPanel tableLayoutPanel, IPWChannel channel, PWChannelType channelType, int rowIndex, string channelName, bool visible, out Label channelLabel, out SearchControl channelSearchControl)
		{
			channelLabel = new Label
			{
				Dock = DockStyle.Top,
				Height = 21,
				Margin = new Padding(3, 0, 3, 3),
			};

			channelLabel.Font = new Font(channelLabel.Font, FontStyle.Bold);
			channelLabel.TextAlign = ContentAlignment.MiddleLeft;
			channelLabel.BackColor = ColorHelper.SELDAVIK_SILVER_GRAY;
			channelLabel.ForeColor = Color.White;
			channelLabel.Text = $"{channelName}:";

			tableLayoutPanel.Controls.Add(channelLabel, 0, rowIndex);

			channelSearchControl = new SearchControl
			{
				Tag = channel,
				Dock = DockStyle.Top,
				Margin = new Padding(3, 0, 3, 3),
				SearchText = Resources.IDS_TRANSDUCER_CUEBANNER,
				SearchControlInfoProvider = new PowerWizardChannelSearchControlProvider(channel, channelType)
			};

			// Shows the channel's current sensor at once instead of waiting for a Sensor change.
			channelSearchControl.SetText(channel.Sensor);

			tableLayoutPanel.Controls.Add(channelSearchControl, 1, rowIndex);

			channelLabel.Visible = visible;
			channelSearchControl.Visible = visible;
		}

		/// <summary>
		/// The tables are editable only with a setup present and the acquisition state Idle. A
		/// null manager compares unequal to Idle, so the tables stay locked.
		/// </summary>
		private void SetEnabledUI(IPWMechanicalConfigSetup mechanicalConfigSetup, IPWHardwareManager powerWizardHardwareManager)
		{
			this.InvokeOnUI(() =>
			{
				var enabled = mechanicalConfigSetup != null;

				enabled &= powerWizardHardwareManager?.AcquisitionState == PWAcquisitionState.Idle;

				this.tlpTransducer_Speed.Enabled = enabled;
				this.tlpTransducer_Torque.Enabled = enabled;
			});
		}

		#region Data Properties
		/// <summary>
		/// Keeps the button image and the span editor in step with the flag: collapsed shows the
		/// expand image and hides the editor.
		/// </summary>
		private bool SpanCollapsed
		{
			get
			{
				return this._spanCollapsed;
			}
			set
			{
				this._spanCollapsed = value;

				this.cbSpan.Image = this.SpanCollapsed ? Resources.expand_simple_blue_16x16 : Resources.collapse_simple_blue_16x16;

				this.mechanicalSpanProperties.Visible = !this.SpanCollapsed;
			}
		}

		/// <summary>
		/// Read on each use, so it reflects the preference value at that moment.
		/// </summary>
		private bool ShowReferencePulseAndPosition => Preferences.Instance.ShowReferencePulseAndPositionSettings;

		/// <summary>
		/// Same pattern as SpanCollapsed; hiding tlpTransducer_Speed_Setup hides the speed table
		/// and the speed invert editor together.
		/// </summary>
		private bool TransducersSpeedCollapsed
		{
			get
			{
				return this._transducersSpeedCollapsed;
			}
			set
			{
				this._transducersSpeedCollapsed = value;

				this.cbSpeed.Image = this.TransducersSpeedCollapsed ? Resources.expand_simple_blue_16x16 : Resources.collapse_simple_blue_16x16;

				this.tlpTransducer_Speed_Setup.Visible = !this.TransducersSpeedCollapsed;
			}
		}

		/// <summary>
		/// Write-only. True shows the per-channel rows and hides the combined label and search
		/// control; false does the reverse and first lets CombineTransducers update the combined
		/// search control from the current channels, chosen by the digital-first rule. Row 0 is
		/// handled by the two explicit lines, so the loop starts at row 1.
		/// </summary>
		private bool TransducersSpeedAdvanced
		{
			set
			{
				if (value == false)
				{
					var speedChannelType = this._mechanicalConfigSetup?.ConfigSetupInfo?.Requirements?.GetCapability(PWCapsInt.DigitalSpeedChannelCount) > 0 ? PWChannelType.DigitalSpeed : PWChannelType.AnalogSpeed;
					var speedChannels = this._mechanicalConfigSetup?.GetChannels(speedChannelType);

					this.CombineTransducers(speedChannelType, speedChannels, this.scTransducersSpeeds);
				}

				// Layout is suspended so toggling many rows triggers a single layout pass at
				// ResumeLayout.
				this.SuspendLayout();

				this.lblTransducersSpeeds.Visible = !value;
				this.scTransducersSpeeds.Visible = !value;

				for (int rowIndex = 1; rowIndex < this.tlpTransducer_Speed.RowCount; rowIndex++)
				{
					for (int columnIndex = 0; columnIndex < this.tlpTransducer_Speed.ColumnCount; columnIndex++)
					{
						var control = this.tlpTransducer_Speed.GetControlFromPosition(columnIndex, rowIndex);

						if (control != null)
						{
							control.Visible = value;
						}
					}
				}

				this.ResumeLayout();
			}
		}

		private bool TransducersTorqueCollapsed
		{
			get
			{
				return this._transducersTorqueCollapsed;
			}
			set
			{
				this._transducersTorqueCollapsed = value;

				this.cbTorque.Image = this.TransducersTorqueCollapsed ? Resources.expand_simple_blue_16x16 : Resources.collapse_simple_blue_16x16;

				this.tlpTransducer_Torque_Setup.Visible = !this.TransducersTorqueCollapsed;
			}
		}

		/// <summary>
		/// Torque counterpart of TransducersSpeedAdvanced, with the same row 0 rule and order of
		/// steps.
		/// </summary>
		private bool TransducersTorqueAdvanced
		{
			set
			{
				if (value == false)
				{
					var torqueChannelType = this._mechanicalConfigSetup?.ConfigSetupInfo?.Requirements?.GetCapability(PWCapsInt.DigitalTorqueChannelCount) > 0 ? PWChannelType.DigitalTorque : PWChannelType.AnalogTorque;
					var torqueChannels = this._mechanicalConfigSetup?.GetChannels(torqueChannelType);

					this.CombineTransducers(torqueChannelType, torqueChannels, this.scTransducersTorque);
				}

				this.SuspendLayout();

				this.lblTransducersTorques.Visible = !value;
				this.scTransducersTorque.Visible = !value;

				for (int rowIndex = 1; rowIndex < this.tlpTransducer_Torque.RowCount; rowIndex++)
				{
					for (int columnIndex = 0; columnIndex < this.tlpTransducer_Torque.ColumnCount; columnIndex++)
					{
						var control = this.tlpTransducer_Torque.GetControlFromPosition(columnIndex, rowIndex);

						if (control != null)
						{
							control.Visible = value;
						}
					}
				}

				this.ResumeLayout();
			}
		}

		/// <summary>
		/// Every item is checked, so if several formatters carry the same value the last one ends
		/// up selected; with no match the selection stays as it was.
		/// </summary>
		private void SetSelectedTransducersModeUI(ComboBox comboTransducersMode, bool advanced)
		{
			foreach (var item in comboTransducersMode.Items)
			{
				if (item is ComboBoxBooleanFormatter formatter && formatter.Value == advanced)
				{
					comboTransducersMode.SelectedItem = item;
				}
			}
		}

		/// <summary>
		/// Delegates to the static method on ElectricalConfigSetupProperties; the callers in this
		/// class ignore the returned flag.
		/// </summary>
		private bool CombineTransducers(PWChannelType channelType, IReadOnlyList<IPWChannel> channels, SearchControl combinedSearchControl)
		{
			return ElectricalConfigSetupProperties.CombineTransducers(channelType, channels, combinedSearchControl);
		}

		/// <summary>
		/// Drives both the advanced mode setters and SetSearchControlTextUI, so this preference
		/// also decides how far a sensor change spreads.
		/// </summary>
		private bool UseUniqueTransducers => Preferences.Instance.UseUniqueTransducers;
		#endregion

		#region Hooking and Unhooking

		/// <summary>
		/// Objects that implement neither INotifyPropertyChanged nor IPWDisposing are not hooked; a
		/// null argument matches neither pattern, so null is accepted.
		/// </summary>
		private void HookConfigSetup(IPWMechanicalConfigSetup mechanicalConfigSetup)
		{
			if (mechanicalConfigSetup is INotifyPropertyChanged notifyPropertyChanged)
			{
				notifyPropertyChanged.PropertyChanged += this.OnMechanicalConfigSetupPropertyChanged;
			}

			if (mechanicalConfigSetup is IPWDisposing disposing)
			{
				disposing.Disposing += this.OnConfigSetupDisposing;
			}
		}

		private void UnhookConfigSetup(IPWMechanicalConfigSetup mechanicalConfigSetup)
		{
			if (mechanicalConfigSetup is INotifyPropertyChanged notifyPropertyChanged)
			{
				notifyPropertyChanged.PropertyChanged -= this.OnMechanicalConfigSetupPropertyChanged;
			}

			if (mechanicalConfigSetup is IPWDisposing disposing)
			{
				disposing.Disposing -= this.OnConfigSetupDisposing;
			}
		}

		/// <summary>
		/// Each of the four lists gets its own handler so the shared handler receives the matching
		/// channel type; only channels implementing INotifyPropertyChanged are hooked.
		/// </summary>
		private void HookConfigSetupChannels(IReadOnlyList<IPWChannel> digitalSpeedChannels, IReadOnlyList<IPWChannel> analogSpeedChannels, IReadOnlyList<IPWChannel> digitalTorqueChannels, IReadOnlyList<IPWChannel> analogTorqueChannels)
		{
			if (digitalSpeedChannels != null)
			{
				foreach (var channel in digitalSpeedChannels)
				{
					if (channel is INotifyPropertyChanged notifyPropertyChanged)
					{
						notifyPropertyChanged.PropertyChanged += this.OnDigitalSpeedChannelPropertyChanged;
					}
				}
			}

			if (analogSpeedChannels != null)
			{
				foreach (var channel in analogSpeedChannels)
				{
					if (channel is INotifyPropertyChanged notifyPropertyChanged)
					{
						notifyPropertyChanged.PropertyChanged += this.OnAnalogSpeedChannelPropertyChanged;
					}
				}
			}

			if (digitalTorqueChannels != null)
			{
				foreach (var channel in digitalTorqueChannels)
				{
					if (channel is INotifyPropertyChanged notifyPropertyChanged)
					{
						notifyPropertyChanged.PropertyChanged += this.OnDigitalTorqueChannelPropertyChanged;
					}
				}
			}

			if (analogTorqueChannels != null)
			{
				foreach (var channel in analogTorqueChannels)
				{
					if (channel is INotifyPropertyChanged notifyPropertyChanged)
					{
						notifyPropertyChanged.PropertyChanged += this.OnAnalogTorqueChannelPropertyChanged;
					}
				}
			}
		}

		/// <summary>
		/// Must receive the same list instances that were hooked, which is why
		/// SetConfigSetupChannels passes the stored fields before replacing them.
		/// </summary>
		private void UnhookConfigSetupChannels(IReadOnlyList<IPWChannel> digitalSpeedChannels, IReadOnlyList<IPWChannel> analogSpeedChannels, IReadOnlyList<IPWChannel> digitalTorqueChannels, IReadOnlyList<IPWChannel> analogTorqueChannels)
		{
			if (digitalSpeedChannels != null)
			{
				foreach (var channel in digitalSpeedChannels)
				{
					if (channel is INotifyPropertyChanged notifyPropertyChanged)
					{
						notifyPropertyChanged.PropertyChanged -= this.OnDigitalSpeedChannelPropertyChanged;
					}
				}
			}

			if (analogSpeedChannels != null)
			{
				foreach (var channel in analogSpeedChannels)
				{
					if (channel is INotifyPropertyChanged notifyPropertyChanged)
					{
						notifyPropertyChanged.PropertyChanged -= this.OnAnalogSpeedChannelPropertyChanged;
					}
				}
			}

			if (digitalTorqueChannels != null)
			{
				foreach (var channel in digitalTorqueChannels)
				{
					if (channel is INotifyPropertyChanged notifyPropertyChanged)
					{
						notifyPropertyChanged.PropertyChanged -= this.OnDigitalTorqueChannelPropertyChanged;
					}
				}
			}

			if (analogTorqueChannels != null)
			{
				foreach (var channel in analogTorqueChannels)
				{
					if (channel is INotifyPropertyChanged notifyPropertyChanged)
					{
						notifyPropertyChanged.PropertyChanged -= this.OnAnalogTorqueChannelPropertyChanged;
					}
				}
			}
		}

		/// <summary>
		/// Same pattern as HookConfigSetup, for the hardware manager.
		/// </summary>
		private void HookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
		{
			if (powerWizardHardwareManager is INotifyPropertyChanged notifyPropertyChanged)
			{
				notifyPropertyChanged.PropertyChanged += this.OnPowerWizardHardwareManagerPropertyChanged;
			}

			if (powerWizardHardwareManager is IPWDisposing disposing)
			{
				disposing.Disposing += this.OnPowerWizardHardwareManagerDisposing;
			}
		}

		private void UnhookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
		{
			if (powerWizardHardwareManager is INotifyPropertyChanged notifyPropertyChanged)
			{
				notifyPropertyChanged.PropertyChanged -= this.OnPowerWizardHardwareManagerPropertyChanged;
			}

			if (powerWizardHardwareManager is IPWDisposing disposing)
			{
				disposing.Disposing -= this.OnPowerWizardHardwareManagerDisposing;
			}
		}

		/// <summary>
		/// Paired with UnHookUIControls, which OnDisposed calls.
		/// </summary>
		private void HookUIControls()
		{
			this.cbSpan.Click += this.cbSpan_Click;
			this.cbTorque.Click += this.cbTorque_Click;
			this.cbSpeed.Click += this.cbSpeed_Click;
		}

		private void UnHookUIControls()
		{
			this.cbSpan.Click -= this.cbSpan_Click;
			this.cbTorque.Click -= this.cbTorque_Click;
			this.cbSpeed.Click -= this.cbSpeed_Click;
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// When the info changes, the four channel lists are re-read so the sensor handlers follow
		/// the channels the new info yields, and the transducer rows are rebuilt for them.
		/// </summary>
		private void OnMechanicalConfigSetupPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Other property names are ignored.
			if (e.PropertyName == nameof(IPWConfigSetup.ConfigSetupInfo))
			{
				this.SetConfigSetupChannels(this._mechanicalConfigSetup);
				this.SetupUI(this._mechanicalConfigSetup, this._powerWizardHardwareManager);
			}
		}

		/// <summary>
		/// Removes this control's handlers from the setup being disposed; the field still refers to
		/// it until SetConfigSetup runs again.
		/// </summary>
		private void OnConfigSetupDisposing(object sender, EventArgs e)
		{
			this.UnhookConfigSetup(sender as IPWMechanicalConfigSetup);
		}

		private void OnAnalogSpeedChannelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			this.OnSpeedChannelPropertyChanged(sender, e, PWChannelType.AnalogSpeed);
		}

		private void OnDigitalSpeedChannelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			this.OnSpeedChannelPropertyChanged(sender, e, PWChannelType.DigitalSpeed);
		}

		/// <summary>
		/// Only Sensor changes matter; the preference read at event time decides whether one row or
		/// every row is updated.
		/// </summary>
		private void OnSpeedChannelPropertyChanged(object sender, PropertyChangedEventArgs e, PWChannelType channelType)
		{
			if (e.PropertyName == nameof(IPWChannel.Sensor))
			{
				this.SetSearchControlTextUI(sender as IPWChannel, this.tlpTransducer_Speed, this.UseUniqueTransducers);
			}
		}

		private void OnAnalogTorqueChannelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			this.OnTorqueChannelPropertyChanged(sender, e, PWChannelType.AnalogTorque);
		}

		private void OnDigitalTorqueChannelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			this.OnTorqueChannelPropertyChanged(sender, e, PWChannelType.DigitalTorque);
		}

		private void OnTorqueChannelPropertyChanged(object sender, PropertyChangedEventArgs e, PWChannelType channelType)
		{
			if (e.PropertyName == nameof(IPWChannel.Sensor))
			{
				this.SetSearchControlTextUI(sender as IPWChannel, this.tlpTransducer_Torque, this.UseUniqueTransducers);
			}
		}

		private void OnPowerWizardHardwareManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Re-evaluates the Idle lock on each acquisition state change, using the stored setup
			// and manager rather than the sender.
			if (e.PropertyName == nameof(IPWHardwareManager.AcquisitionState))
			{
				this.SetEnabledUI(this._mechanicalConfigSetup, this._powerWizardHardwareManager);
			}
		}

		private void OnPowerWizardHardwareManagerDisposing(object sender, EventArgs e)
		{
			this.UnhookPowerWizardHardwareManager(sender as IPWHardwareManager);
		}

		/// <summary>
		/// Preference names not listed fall through the switch and change nothing; both cases run
		/// their UI work through InvokeOnUI like the other UI updates.
		/// </summary>
		private void OnPreferencesPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case nameof(Preferences.UseUniqueTransducers):
					this.InvokeOnUI(() =>
					{
						this.TransducersTorqueAdvanced = this.UseUniqueTransducers;
						this.TransducersSpeedAdvanced = this.UseUniqueTransducers;
					});
					break;

				case nameof(Preferences.ShowReferencePulseAndPositionSettings):
					this.InvokeOnUI(() =>
					{
						var referencePulseOrMarker = this._mechanicalConfigSetup?.ConfigSetupInfo?.Requirements?.GetCapability(PWCapsBool.UseDigitalSpeedPosition) == true;

						this.mechanicalAdditionalProperties.Visible = referencePulseOrMarker && this.ShowReferencePulseAndPosition;
					});
					break;
			}
		}

		/// <summary>
		/// Each click flips the flag, and the setter updates the image and visibility.
		/// </summary>
		private void cbSpan_Click(object sender, EventArgs e)
		{
			this.SpanCollapsed = !this.SpanCollapsed;
		}

		private void cbSpeed_Click(object sender, EventArgs e)
		{
			this.TransducersSpeedCollapsed = !this.TransducersSpeedCollapsed;
		}

		private void cbTorque_Click(object sender, EventArgs e)
		{
			this.TransducersTorqueCollapsed = !this.TransducersTorqueCollapsed;
		}
		#endregion

		/// <summary>
		/// components holds the tooltip, so it is disposed here; base.Dispose then disposes the
		/// child controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the layout: span, torque and speed panels, each with a header holding a lined
		/// label and a collapse button, plus the filter and additional editors. Row 0 of each
		/// transducer table gets the combined label and search control, and each invert editor sits
		/// in row 2 of its setup table. The "Search" cue text set here is replaced from resources
		/// by InitUI.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(MechanicalConfigSetupProperties));
			this.toolTip = new ToolTip(this.components);
			this.pnlSpan = new Panel();
			this.mechanicalSpanProperties = new MechanicalSpanProperties();
			this.pnlHeaderSpan = new Panel();
			this.cbSpan = new Button();
			this.tllSpan = new TransparentLinedLabel();
			this.pnlTransducer_Torque = new Panel();
			this.tlpTransducer_Torque_Setup = new TableLayoutPanel();
			this.tlpTransducer_Torque = new DoubleBufferedTableLayoutPanel();
			this.scTransducersTorque = new SearchControl();
			this.lblTransducersTorques = new Label();
			this.mechanicalTorqueInvertProperties = new MechanicalTorqueInvertProperties();
			this.pnlHeaderTorqueTransducer = new Panel();
			this.tllTransducer_Torque = new TransparentLinedLabel();
			this.cbTorque = new Button();
			this.pnlTransducer_Speed = new Panel();
			this.tlpTransducer_Speed_Setup = new TableLayoutPanel();
			this.mechanicalSpeedInvertProperties = new MechanicalSpeedInvertProperties();
			this.tlpTransducer_Speed = new DoubleBufferedTableLayoutPanel();
			this.scTransducersSpeeds = new SearchControl();
			this.lblTransducersSpeeds = new Label();
			this.pnlHeaderSpeedTransducer = new Panel();
			this.tllTransducer_Speed = new TransparentLinedLabel();
			this.cbSpeed = new Button();
			this.mechanicalAdditionalProperties = new MechanicalAdditionalProperties();
			this.mechanicalFilterProperties = new MechanicalFilterProperties();
			this.pnlSpan.SuspendLayout();
			this.pnlHeaderSpan.SuspendLayout();
			this.pnlTransducer_Torque.SuspendLayout();
			this.tlpTransducer_Torque_Setup.SuspendLayout();
			this.tlpTransducer_Torque.SuspendLayout();
			this.pnlHeaderTorqueTransducer.SuspendLayout();
			this.pnlTransducer_Speed.SuspendLayout();
			this.tlpTransducer_Speed_Setup.SuspendLayout();
			this.tlpTransducer_Speed.SuspendLayout();
			this.pnlHeaderSpeedTransducer.SuspendLayout();
			this.SuspendLayout();
			//
			// pnlSpan
			//
			resources.ApplyResources(this.pnlSpan, "pnlSpan");
			this.pnlSpan.Controls.Add(this.mechanicalSpanProperties);
			this.pnlSpan.Controls.Add(this.pnlHeaderSpan);
			this.pnlSpan.Name = "pnlSpan";
			//
			// mechanicalSpanProperties
			//
			resources.ApplyResources(this.mechanicalSpanProperties, "mechanicalSpanProperties");
			this.mechanicalSpanProperties.Name = "mechanicalSpanProperties";
			//
			// pnlHeaderSpan
			//
			this.pnlHeaderSpan.Controls.Add(this.cbSpan);
			this.pnlHeaderSpan.Controls.Add(this.tllSpan);
			resources.ApplyResources(this.pnlHeaderSpan, "pnlHeaderSpan");
			this.pnlHeaderSpan.Name = "pnlHeaderSpan";
			//
			// cbSpan
			//
			resources.ApplyResources(this.cbSpan, "cbSpan");
			this.cbSpan.Image = Resources.collapse_simple_blue_16x16;
			this.cbSpan.Name = "cbSpan";
			//
			// tllSpan
			//
			resources.ApplyResources(this.tllSpan, "tllSpan");
			this.tllSpan.LineColor = Color.LightGray;
			this.tllSpan.Name = "tllSpan";
			//
			// pnlTransducer_Torque
			//
			resources.ApplyResources(this.pnlTransducer_Torque, "pnlTransducer_Torque");
			this.pnlTransducer_Torque.Controls.Add(this.tlpTransducer_Torque_Setup);
			this.pnlTransducer_Torque.Controls.Add(this.pnlHeaderTorqueTransducer);
			this.pnlTransducer_Torque.Name = "pnlTransducer_Torque";
			//
			// tlpTransducer_Torque_Setup
			//
			resources.ApplyResources(this.tlpTransducer_Torque_Setup, "tlpTransducer_Torque_Setup");
			this.tlpTransducer_Torque_Setup.Controls.Add(this.tlpTransducer_Torque, 0, 0);
			this.tlpTransducer_Torque_Setup.Controls.Add(this.mechanicalTorqueInvertProperties, 0, 2);
			this.tlpTransducer_Torque_Setup.Name = "tlpTransducer_Torque_Setup";
			//
			// tlpTransducer_Torque
			//
			resources.ApplyResources(this.tlpTransducer_Torque, "tlpTransducer_Torque");
			this.tlpTransducer_Torque.Controls.Add(this.scTransducersTorque, 1, 0);
			this.tlpTransducer_Torque.Controls.Add(this.lblTransducersTorques, 0, 0);
			this.tlpTransducer_Torque.Name = "tlpTransducer_Torque";
			//
			// scTransducersTorque
			//
			this.scTransducersTorque.CategorySeperator = '\0';
			resources.ApplyResources(this.scTransducersTorque, "scTransducersTorque");
			this.scTransducersTorque.Name = "scTransducersTorque";
			this.scTransducersTorque.SearchControlInfoProvider = null;
			this.scTransducersTorque.SearchText = "Search";
			this.scTransducersTorque.ShowDropDown = true;
			this.scTransducersTorque.SortContent = true;
			//
			// lblTransducersTorques
			//
			resources.ApplyResources(this.lblTransducersTorques, "lblTransducersTorques");
			this.lblTransducersTorques.Name = "lblTransducersTorques";
			//
			// mechanicalTorqueInvertProperties
			//
			resources.ApplyResources(this.mechanicalTorqueInvertProperties, "mechanicalTorqueInvertProperties");
			this.mechanicalTorqueInvertProperties.Name = "mechanicalTorqueInvertProperties";
			//
			// pnlHeaderTorqueTransducer
			//
			this.pnlHeaderTorqueTransducer.Controls.Add(this.tllTransducer_Torque);
			this.pnlHeaderTorqueTransducer.Controls.Add(this.cbTorque);
			resources.ApplyResources(this.pnlHeaderTorqueTransducer, "pnlHeaderTorqueTransducer");
			this.pnlHeaderTorqueTransducer.Name = "pnlHeaderTorqueTransducer";
			//
			// tllTransducer_Torque
			//
			resources.ApplyResources(this.tllTransducer_Torque, "tllTransducer_Torque");
			this.tllTransducer_Torque.ForeColor = Color.Black;
			this.tllTransducer_Torque.LineColor = Color.LightGray;
			this.tllTransducer_Torque.Name = "tllTransducer_Torque";
			//
			// cbTorque
			//
			resources.ApplyResources(this.cbTorque, "cbTorque");
			this.cbTorque.Image = Resources.collapse_simple_blue_16x16;
			this.cbTorque.Name = "cbTorque";
			//
			// pnlTransducer_Speed
			//
			resources.ApplyResources(this.pnlTransducer_Speed, "pnlTransducer_Speed");
			this.pnlTransducer_Speed.Controls.Add(this.tlpTransducer_Speed_Setup);
			this.pnlTransducer_Speed.Controls.Add(this.pnlHeaderSpeedTransducer);
			this.pnlTransducer_Speed.Name = "pnlTransducer_Speed";
			//
			// tlpTransducer_Speed_Setup
			//
			resources.ApplyResources(this.tlpTransducer_Speed_Setup, "tlpTransducer_Speed_Setup");
			this.tlpTransducer_Speed_Setup.Controls.Add(this.mechanicalSpeedInvertProperties, 0, 2);
			this.tlpTransducer_Speed_Setup.Controls.Add(this.tlpTransducer_Speed, 0, 0);
			this.tlpTransducer_Speed_Setup.Name = "tlpTransducer_Speed_Setup";
			//
			// mechanicalSpeedInvertProperties
			//
			resources.ApplyResources(this.mechanicalSpeedInvertProperties, "mechanicalSpeedInvertProperties");
			this.mechanicalSpeedInvertProperties.Name = "mechanicalSpeedInvertProperties";
			//
			// tlpTransducer_Speed
			//
			resources.ApplyResources(this.tlpTransducer_Speed, "tlpTransducer_Speed");
			this.tlpTransducer_Speed.Controls.Add(this.scTransducersSpeeds, 1, 0);
			this.tlpTransducer_Speed.Controls.Add(this.lblTransducersSpeeds, 0, 0);
			this.tlpTransducer_Speed.Name = "tlpTransducer_Speed";
			//
			// scTransducersSpeeds
			//
			this.scTransducersSpeeds.CategorySeperator = '\0';
			resources.ApplyResources(this.scTransducersSpeeds, "scTransducersSpeeds");
			this.scTransducersSpeeds.Name = "scTransducersSpeeds";
			this.scTransducersSpeeds.SearchControlInfoProvider = null;
			this.scTransducersSpeeds.SearchText = "Search";
			this.scTransducersSpeeds.ShowDropDown = true;
			this.scTransducersSpeeds.SortContent = true;
			//
			// lblTransducersSpeeds
			//
			resources.ApplyResources(this.lblTransducersSpeeds, "lblTransducersSpeeds");
			this.lblTransducersSpeeds.Name = "lblTransducersSpeeds";
			//
			// pnlHeaderSpeedTransducer
			//
			this.pnlHeaderSpeedTransducer.Controls.Add(this.tllTransducer_Speed);
			this.pnlHeaderSpeedTransducer.Controls.Add(this.cbSpeed);
			resources.ApplyResources(this.pnlHeaderSpeedTransducer, "pnlHeaderSpeedTransducer");
			this.pnlHeaderSpeedTransducer.Name = "pnlHeaderSpeedTransducer";
			//
			// tllTransducer_Speed
			//
			resources.ApplyResources(this.tllTransducer_Speed, "tllTransducer_Speed");
			this.tllTransducer_Speed.ForeColor = Color.Black;
			this.tllTransducer_Speed.LineColor = Color.LightGray;
			this.tllTransducer_Speed.Name = "tllTransducer_Speed";
			//
			// cbSpeed
			//
			resources.ApplyResources(this.cbSpeed, "cbSpeed");
			this.cbSpeed.Image = Resources.collapse_simple_blue_16x16;
			this.cbSpeed.Name = "cbSpeed";
			//
			// mechanicalAdditionalProperties
			//
			resources.ApplyResources(this.mechanicalAdditionalProperties, "mechanicalAdditionalProperties");
			this.mechanicalAdditionalProperties.Name = "mechanicalAdditionalProperties";
			//
			// mechanicalFilterProperties
			//
			resources.ApplyResources(this.mechanicalFilterProperties, "mechanicalFilterProperties");
			this.mechanicalFilterProperties.Name = "mechanicalFilterProperties";
			//
			// MechanicalConfigSetupProperties
			//
			this.AutoScaleMode = AutoScaleMode.None;
			this.Controls.Add(this.mechanicalAdditionalProperties);
			this.Controls.Add(this.mechanicalFilterProperties);
			this.Controls.Add(this.pnlTransducer_Speed);
			this.Controls.Add(this.pnlTransducer_Torque);
			this.Controls.Add(this.pnlSpan);
			resources.ApplyResources(this, "$this");
			this.Name = "MechanicalConfigSetupProperties";
			this.pnlSpan.ResumeLayout(false);
			this.pnlSpan.PerformLayout();
			this.pnlHeaderSpan.ResumeLayout(false);
			this.pnlTransducer_Torque.ResumeLayout(false);
			this.pnlTransducer_Torque.PerformLayout();
			this.tlpTransducer_Torque_Setup.ResumeLayout(false);
			this.tlpTransducer_Torque_Setup.PerformLayout();
			this.tlpTransducer_Torque.ResumeLayout(false);
			this.tlpTransducer_Torque.PerformLayout();
			this.pnlHeaderTorqueTransducer.ResumeLayout(false);
			this.pnlTransducer_Speed.ResumeLayout(false);
			this.pnlTransducer_Speed.PerformLayout();
			this.tlpTransducer_Speed_Setup.ResumeLayout(false);
			this.tlpTransducer_Speed_Setup.PerformLayout();
			this.tlpTransducer_Speed.ResumeLayout(false);
			this.tlpTransducer_Speed.PerformLayout();
			this.pnlHeaderSpeedTransducer.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
