namespace Perception.Controls.Aquisition_Control.Controls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// One recording mode the acquisition mode setup control offers: the values it shows and
    /// edits (seconds for the times), which of them apply to the mode, and Apply, which writes
    /// the mode into the engine's acquisition setup. Changes are told through PropertyChanged.
    /// </summary>
    public interface IAcquisitionModeSetup : INotifyPropertyChanged, IDisposable
    {
        bool LengthVisible { get; }
        double Length { get; set; }

        bool PreTriggerVisible { get; }
        double PreTrigger { get; set; }

        bool PostTriggerVisible { get; }
        double PostTrigger { get; set; }

        bool CycleSettingsVisible { get; }
        bool CycleSettingsAllowed { get; }
        bool UseCycleSetup { get; set; }
        int CycleCount { get; set; }
        object CycleProvider { get; set; }
        IReadOnlyCollection<object> AvailableCycleProviders { get; }

        void Apply();

        /// <summary>
        /// True when the engine's setup is now in this mode.
        /// </summary>
        bool MatchesCurrentSetup();
    }
}
