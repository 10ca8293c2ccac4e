/*
 * Base view model that tracks whether an acquisition system is idle and uses that flag to decide
 * whether a capability may be edited. The constructor reads the initial state from the system and
 * hooks its change notifications. Each AcquisitionState change updates IsAcquisitionIdle, which
 * raises a notification only when the value actually flips. Disposal unhooks the handler. An
 * override of AcquisitionIdleChanged that skips the base call stops the IsAcquisitionIdle
 * notification.
 */
using System.ComponentModel;
using Perception.Controls.Engine.Properties;
using Perception.Core.Property;
using Perception.ILO.Engine;
using Perception.ILO.Engine.Interfaces;



namespace Perception.Controls.Engine.ViewModels
{
  public abstract class AcquisitionStateViewModel : PropertyChangedErrorInfo 
  {
    private IAcquisitionSystem _acquisitionSystem;
    /// <summary>
    /// Starts true, so a view model built without a system counts as idle.
    /// </summary>
    private bool _acquisitionIdle = true;
    





    private AcquisitionStateViewModel()
    {
    }

    public AcquisitionStateViewModel(IAcquisitionSystem acquisitionSystem)
      : this()
    {
      _acquisitionSystem = acquisitionSystem;

      // Without a system the flag keeps its true default.
      if (_acquisitionSystem != null)
        _acquisitionIdle = _acquisitionSystem.AcquisitionState == CtrlAcquisitionState.Idle;
      
      Perception.Core.Property.PropertyChanged.HookPropertyChanged(_acquisitionSystem, OnAcquisitionSystemChanged);
      
    }

    protected override void DisposeInternal(bool disposing)
    {
      if (disposing)
      {
        // Unhooks only on explicit disposal, pairing with the hook made in the constructor.
        Perception.Core.Property.PropertyChanged.UnhookPropertyChanged(_acquisitionSystem, OnAcquisitionSystemChanged);
      }
      
      base.DisposeInternal(disposing);
    }

    protected override bool IsDataBindingUsed
    {
      get { return true; }
    }

    private void OnAcquisitionSystemChanged(object sender, PropertyChangedEventArgs e)
    {
      // Other property names are ignored; the state is reread from the system rather than taken
      // from the event.
      if (e.PropertyName == "AcquisitionState")
        IsAcquisitionIdle = _acquisitionSystem.AcquisitionState == CtrlAcquisitionState.Idle;
    }

    protected virtual void AcquisitionIdleChanged()
    {
      NotifyPropertyChanged("IsAcquisitionIdle");
    }

    /// <summary>
    /// This indicates if IAcquisitionSystem.AcquisitionState is in Idle state
    /// </summary>
    public bool IsAcquisitionIdle
    {
      get { return _acquisitionIdle; }
      set
      {
        // Assigning the current value raises no notification.
        if (_acquisitionIdle != value)
        {
          _acquisitionIdle = value;
          AcquisitionIdleChanged();
        }
      }
    }

    /// <summary>
    /// A null collection enables everything; read-only and not-visible settings are disabled, and
    /// any usage value not handled below falls through to false.
    /// </summary>
    protected bool IsCapabilityEnabled(ICapabilitiesCollection capas, string capaName)
    {
      if (capas == null)
        return true;

      switch (capas[capaName].SettingUsage)
      {
        case CtrlSettingUsage.aquUndefined:
          return true;
        case CtrlSettingUsage.aquReadOnly:
          return false;
        case CtrlSettingUsage.CtrlSettingUsage_NotVisible:
          return false;
        // A setting that is writable only while idle is editable only while acquisition is idle;
        // one that is writable during acquisition (real time) is editable in every state.
        case CtrlSettingUsage.CtrlSettingUsage_Idle:
          return IsAcquisitionIdle;
        case CtrlSettingUsage.CtrlSettingUsage_RealTime:
          return true;
      }
      return false;
    }
  }

}
