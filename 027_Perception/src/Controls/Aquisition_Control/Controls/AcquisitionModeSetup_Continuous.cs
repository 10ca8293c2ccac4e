/*
 * Continuous recording mode with no length, trigger or cycle settings shown. Apply switches the
 * setup to continuous storage and adjusts the stop flags, and the match test looks only at the
 * storage mode.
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
	internal class AcquisitionModeSetup_Continuous : AcquisitionModeSetup
	{
		public AcquisitionModeSetup_Continuous(IAcquisitionSetup acquisitionSetup)
			: base(acquisitionSetup, Resources.IDS_STARTDATARECORDING_CONTINUOUS)
		{ }

		protected override bool LengthVisible => false;
		protected override bool PreTriggerVisible => false;
		protected override bool PostTriggerVisible => false;

		protected override bool CycleSettingsVisible => false;
		protected override bool CycleSettingsAllowed => false;
		/// <summary>
		/// No cycle providers are offered, and the list is null rather than empty.
		/// </summary>
		protected override IReadOnlyCollection<Object> AvailableCycleProviders => null;

		protected override void Apply()
		{
			AcquisitionSetup.DataStorageMode = CtrlDataStorageMode.Continuous;
			// Sets the manual-stop bit and clears the transitional-time bit. Every other stop flag
			// keeps its current value.
			AcquisitionSetup.StopFlags |= CtrlRecordingStopMode.OnManualStop;
			AcquisitionSetup.StopFlags &= ~CtrlRecordingStopMode.SetupTransitionalTime;
		}

		/// <summary>
		/// Stop flags are not compared, so a continuous setup matches whatever its flags are.
		/// </summary>
		protected override bool MatchesCurrentSetup(IAcquisitionSetup acquisitionSetup) => (acquisitionSetup.DataStorageMode == CtrlDataStorageMode.Continuous);
		/// <summary>
		/// No setup property affects this mode, so every change falls through to the default case.
		/// </summary>
		protected override void OnAcquisitionSetupPopertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				default:
					break;
			}
		}
#pragma warning restore CA2214 // Funktionen nicht von Konstruktoren aufrufen		
	}
}
