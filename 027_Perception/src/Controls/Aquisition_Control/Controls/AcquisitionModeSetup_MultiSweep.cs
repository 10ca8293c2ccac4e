/*
 * Fast-sweeps mode whose Apply selects MultipleSweeps storage and writes the visible trigger times
 * back to the setup. The constructor seeds pre- and post-trigger from the setup. The change
 * handler mirrors later setup changes into these values through the notifying interface setters.
 * Post-trigger visibility follows the setup's post-trigger mode and is re-announced whenever that
 * mode changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Perception.Controls.Engine.Properties;

using Perception.ILO.Engine;
using Perception.ILO.Engine.Interfaces;


namespace Perception.Controls.Aquisition_Control.Controls
{
#pragma warning disable CA2214 // Funktionen nicht von Konstruktoren aufrufen

	/// <summary>
	/// Fast-sweeps mode, stored in the setup as MultipleSweeps.
	/// </summary>
	internal class AcquisitionModeSetup_MultiSweep : AcquisitionModeSetup
	{
		/// <summary>
		/// The base constructor runs first and sets the defaults. With a non-null setup, the body
		/// replaces pre- and post-trigger only, leaving length at 1.0 and cycle count at 3.
		/// </summary>
		public AcquisitionModeSetup_MultiSweep(IAcquisitionSetup acquisitionSetup)
			: base(acquisitionSetup, Resources.IDS_STARTDATARECORDING_FAST_SWEEPS)
		{
			if (acquisitionSetup != null)
			{
				PreTrigger = acquisitionSetup.PreTriggerInSeconds;
				PostTrigger = acquisitionSetup.PostTriggerInSeconds;
			}
		}

		protected override bool LengthVisible => false;
		protected override bool PreTriggerVisible => true;
		/// <summary>
		/// True for every post-trigger mode except Unlimited. It reads AcquisitionSetup, so it only
		/// works before Dispose.
		/// </summary>
		protected override bool PostTriggerVisible => (AcquisitionSetup.PostTriggerMode != CtrlPostTriggerMode.Unlimited);

		protected override bool CycleSettingsVisible => false;
		protected override bool CycleSettingsAllowed => false;
		protected override IReadOnlyCollection<Object> AvailableCycleProviders => null;

		protected override void Apply()
		{
			// The mode is written first, and the visibility checks below then decide which times
			// reach the setup.
			AcquisitionSetup.DataStorageMode = CtrlDataStorageMode.MultipleSweeps;
			if (PreTriggerVisible)
				AcquisitionSetup.PreTriggerInSeconds = PreTrigger;
			// While the mode is Unlimited, the local post-trigger value is kept but not sent, so
			// the setup retains its own value.
			if (PostTriggerVisible)
				AcquisitionSetup.PostTriggerInSeconds = PostTrigger;
		}

		/// <summary>
		/// Trigger times are not compared; any setup in MultipleSweeps storage matches.
		/// </summary>
		protected override bool MatchesCurrentSetup(IAcquisitionSetup acquisitionSetup) => (acquisitionSetup.DataStorageMode == CtrlDataStorageMode.MultipleSweeps);
		protected override void OnAcquisitionSetupPopertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case nameof(IAcquisitionSetup.PreTriggerInSeconds):
					// Sets through the interface so an unchanged value stays silent and a new one
					// notifies bound controls.
					if (sender is IAcquisitionSetup acquisitionSetup_01)
						((IAcquisitionModeSetup)this).PreTrigger = acquisitionSetup_01.PreTriggerInSeconds;
					break;
				case nameof(IAcquisitionSetup.PostTriggerInSeconds):
					if (sender is IAcquisitionSetup acquisitionSetup_02)
						((IAcquisitionModeSetup)this).PostTrigger = acquisitionSetup_02.PostTriggerInSeconds;
					break;
				case nameof(IAcquisitionSetup.PostTriggerMode):
					// Post-trigger visibility depends on this setup property, so bound controls
					// are told to re-read it.
					NotifyPropertyChanged(nameof(IAcquisitionModeSetup.PostTriggerVisible));
					break;

				default:
					break;
			}
		}

#pragma warning restore CA2214 // Funktionen nicht von Konstruktoren aufrufen
	}
}
