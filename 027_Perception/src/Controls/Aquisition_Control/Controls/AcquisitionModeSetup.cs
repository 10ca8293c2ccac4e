/*
 * Wraps an acquisition setup as one selectable recording mode whose length, pre-trigger,
 * post-trigger and cycle values a UI can edit. Subclasses supply the visibility flags, Apply, the
 * match test and a handler for setup changes, and the base exposes them through explicit
 * IAcquisitionModeSetup members. Interface setters ignore equal values and raise PropertyChanged.
 * The protected setters used by the constructors and subclasses change values without any
 * notification. The handler is hooked on the setup in the constructor, and Dispose unhooks it and
 * clears the setup reference.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Perception.Core.Property;
using Perception.ILO.Engine.Interfaces;

namespace Perception.Controls.Aquisition_Control.Controls
{
#pragma warning disable CA2214 // Funktionen nicht von Konstruktoren aufrufen
	internal abstract class AcquisitionModeSetup : IAcquisitionModeSetup, INotifyPropertyChanged, IDisposable
	{
		/// <summary>
		/// Set by the first Dispose call, so later calls do nothing.
		/// </summary>
		private bool disposedValue;

		protected abstract bool LengthVisible { get; }
		protected abstract bool PreTriggerVisible { get; }
		protected abstract bool PostTriggerVisible { get; }

		protected abstract bool CycleSettingsVisible { get; }
		protected abstract bool CycleSettingsAllowed { get; }
		protected abstract IReadOnlyCollection<Object> AvailableCycleProviders { get; }

		protected abstract void Apply();
		protected abstract bool MatchesCurrentSetup(IAcquisitionSetup acquisitionSetup);
		protected abstract void OnAcquisitionSetupPopertyChanged(object sender, PropertyChangedEventArgs e);

		string _userFriendlyName = String.Empty;

		/// <summary>
		/// Defaults are length 1.0, pre-trigger 1.0, post-trigger 0.0, three cycles and cycle setup
		/// off. Subclass constructors run after this and may overwrite pre- and post-trigger from
		/// the setup. Protected setters are used, so nothing is notified here.
		/// </summary>
		public AcquisitionModeSetup(IAcquisitionSetup acquisitionSetup, string userFriendlyName)
		{
			AcquisitionSetup = acquisitionSetup;
			_userFriendlyName = userFriendlyName;

			Length = 1.0;
			PreTrigger = 1.0;
			PostTrigger = 0.0;

			CycleCount = 3;
			UseCycleSetup = false;

			// Passes the setup and the subclass handler to the hook helper; Dispose later passes
			// the same pair to the unhook helper.
			PropertyChanged.HookPropertyChanged(AcquisitionSetup, OnAcquisitionSetupPopertyChanged);
		}

		/// <summary>
		/// Controls that display items through ToString show the mode's name.
		/// </summary>
		public override String ToString() => _userFriendlyName;

		/// <summary>
		/// Backing event for the explicitly implemented INotifyPropertyChanged, so handlers can
		/// attach only through the interface.
		/// </summary>
		private event PropertyChangedEventHandler _propertyChanged;
		event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
		{
			add { _propertyChanged += value; }
			remove { _propertyChanged -= value; }
		}

		/// <summary>
		/// Does nothing when no handler is attached.
		/// </summary>
		internal void NotifyPropertyChanged(string name) => _propertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));

		internal IAcquisitionSetup AcquisitionSetup { get; private set; }

		bool IAcquisitionModeSetup.LengthVisible => LengthVisible;
		protected double Length { get; set; }
		/// <summary>
		/// Uses exact double comparison: setting 1.0 when Length is 1.0 raises nothing, while
		/// 1.0000001 stores the value and notifies "Length", which matches the interface property
		/// name.
		/// </summary>
		double IAcquisitionModeSetup.Length
		{
			get => Length;
			set
			{
				if (Length == value)
					return;
				
				Length = value;
				NotifyPropertyChanged(nameof(Length));
			}
		}

		bool IAcquisitionModeSetup.PreTriggerVisible => PreTriggerVisible;
		protected double PreTrigger { get; set; }
		double IAcquisitionModeSetup.PreTrigger
		{
			get => PreTrigger;
			set
			{
				if (PreTrigger == value)
					return;
				
				PreTrigger = value;
				NotifyPropertyChanged(nameof(PreTrigger));
			}
		}

		bool IAcquisitionModeSetup.PostTriggerVisible => PostTriggerVisible;
		protected double PostTrigger { get; set; }
		double IAcquisitionModeSetup.PostTrigger
		{
			get => PostTrigger;
			set
			{
				if (PostTrigger == value)
					return;
				
				PostTrigger = value;
				NotifyPropertyChanged(nameof(PostTrigger));
			}
		}

		bool IAcquisitionModeSetup.CycleSettingsVisible => CycleSettingsVisible;
		bool IAcquisitionModeSetup.CycleSettingsAllowed => CycleSettingsAllowed;

		protected bool UseCycleSetup { get; set; }
		bool IAcquisitionModeSetup.UseCycleSetup
		{
			get => UseCycleSetup;
			set
			{
				if (UseCycleSetup == value)
					return;
				
				UseCycleSetup = value;
				NotifyPropertyChanged(nameof(UseCycleSetup));
			}
		}

		protected int CycleCount { get; set; }
		int IAcquisitionModeSetup.CycleCount
		{
			get => CycleCount;
			set
			{
				if (CycleCount == value)
					return;
				
				CycleCount = value;
				NotifyPropertyChanged(nameof(CycleCount));
			}
		}

		protected virtual object CycleProvider { get; set; } = null;
		object IAcquisitionModeSetup.CycleProvider
		{
			get => CycleProvider;
			set
			{
				// This is reference equality on object, so a different instance that is equal by
				// Equals still counts as a change and notifies.
				if (CycleProvider == value)
					return;
				
				CycleProvider = value;
				NotifyPropertyChanged(nameof(CycleProvider));
			}
		}

		IReadOnlyCollection<Object> IAcquisitionModeSetup.AvailableCycleProviders => AvailableCycleProviders;

		void IAcquisitionModeSetup.Apply() => Apply();

		/// <summary>
		/// Tests the stored setup, which Dispose sets to null.
		/// </summary>
		bool IAcquisitionModeSetup.MatchesCurrentSetup() => MatchesCurrentSetup(AcquisitionSetup);

		protected virtual void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				// When disposing is false, only the flag is set; the handler stays hooked and the
				// setup reference is kept.
				if (disposing)
				{
					PropertyChanged.UnhookPropertyChanged(AcquisitionSetup, OnAcquisitionSetupPopertyChanged);
					AcquisitionSetup = null;
				}

				disposedValue = true;
			}
		}

		/// <summary>
		/// Explicit implementation, so callers must go through IDisposable to release the hook.
		/// </summary>
		void IDisposable.Dispose()
		{
			Dispose(true);
		}
#pragma warning restore CA2214 // Funktionen nicht von Konstruktoren aufrufen
	}
}
