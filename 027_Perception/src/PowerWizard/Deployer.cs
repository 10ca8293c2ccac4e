/*
 * Watches a power setup's object tree and raises DeployRequested when something that affects
 * deployment changes, while letting callers hold those requests back. SetupControl swaps the
 * watched setup: it detaches the handlers from the old diagram, acquisition setup and preferences,
 * then attaches them to the new ones. Hooking walks from the diagram to blocks, connectors,
 * measurement points, measurement methods, config setups and channels, and from the diagram to
 * efficiency blocks and items. Property and collection handlers rehook the affected subtree and
 * call FireDeployRequested, the single point where a request is either raised or remembered as
 * pending. A pending request is replayed when the last BeginDeferDeploy is matched by
 * EndDeferDeploy, or when the update manager reports that its deferred updates have finished.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using Perception.Common;
using Perception.Core;
using Perception.Core.Property;
using Perception.ILO.Engine.Interfaces;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
  class Deployer
  {
    // Singleton implementation
    static private Object m_sLock = new Object();
    static private Deployer s_Instance = null;
    /// <summary>
    /// Creates the instance on first access with double-checked locking. The outer null test skips
    /// the lock once the instance exists. The inner test stops two threads that both saw null from
    /// each constructing one.
    /// </summary>
    static public Deployer Instance
    {
      get
      {
        if (s_Instance == null)
        {
          lock (m_sLock)
          {
            if (s_Instance == null)
              s_Instance = new Deployer();
          }
        }

        return (s_Instance);
      }
    }

    /// <summary>
    /// Subscribes to the static EndDeferUpdates event once. s_Instance is never cleared here, so
    /// this subscription lasts as long as the process.
    /// </summary>
    private Deployer()
    {
      UpdatePerformanceManager.EndDeferUpdates += UpdatePerformanceManager_EndDeferUpdates;
    }

    /// <summary>
    /// Replays a request that was held back while the update manager was busy. It does nothing
    /// while another action is still current, for SetupNotSet, or when no request was suppressed.
    /// </summary>
    private void UpdatePerformanceManager_EndDeferUpdates(UpdatePerformanceManager.Action action)
    {
      if (UpdatePerformanceManager.CurrentAction != UpdatePerformanceManager.Action.None)
        return;

      if (action == UpdatePerformanceManager.Action.SetupNotSet)
        return;

      if (_notificationSupressed)
      {
        // The argument passed on is false whenever the BasicSetupsChanged flag is set, with or
        // without TemplateChanged, and true otherwise. For example, TemplateChanged alone gives
        // false here, so true is passed.
        bool createResultsSheets = (action & (UpdatePerformanceManager.Action.BasicSetupsChanged | UpdatePerformanceManager.Action.TemplateChanged)) == (UpdatePerformanceManager.Action.BasicSetupsChanged | UpdatePerformanceManager.Action.TemplateChanged);
        createResultsSheets |= (action & UpdatePerformanceManager.Action.BasicSetupsChanged) == UpdatePerformanceManager.Action.BasicSetupsChanged;
        FireDeployRequested(!createResultsSheets);
      }
    }

    /// <summary>
    /// The setup currently watched. SetupControl replaces it only after unhooking the previous one.
    /// </summary>
    private IPWSetup _powerWizardSetup;
    private IAcquisitionSetup _acquisitionSetup;

    /// <summary>
    /// Last seen modes. CheckIfAverageModeChanged and CheckIfFluctuationModeChanged compare against
    /// them, so only a real mode switch raises a request. SetupControl reloads them.
    /// </summary>
    private PWAveragingMode _averageMode = Preferences.Instance.AveragerSettings.Mode;
    private PWFluctuationMode _fluctuationMode = Preferences.Instance.FluctuationSettings.Mode;

    /// <summary>
    /// Maps each hooked connector to the measurement point hooked for it. This lets the old point
    /// still be unhooked after the connector's property has already switched to a new one.
    /// </summary>
    private Dictionary<IPWBlockConnector, IPWMeasurementPoint> _dicMeasurementPoints = new Dictionary<IPWBlockConnector, IPWMeasurementPoint>();

    /// <summary>
    /// Same pattern one level down: each hooked measurement point maps to the method that was
    /// hooked for it.
    /// </summary>
    private Dictionary<IPWMeasurementPoint, IPWMeasurementMethod> _dicMeasurementMethods = new Dictionary<IPWMeasurementPoint, IPWMeasurementMethod>();

    /// <summary>
    /// Each hooked measurement point maps to the cycle provider hooked for it, so a swapped
    /// provider can be unhooked.
    /// </summary>
    private Dictionary<IPWMeasurementPoint, IPWCycleProvider> _dicCycleProviderss = new Dictionary<IPWMeasurementPoint, IPWCycleProvider>();

    /// <summary>
    /// Each hooked measurement method maps to the config setup hooked for it, used when ConfigSetup
    /// is replaced.
    /// </summary>
    private Dictionary<IPWMeasurementMethod, IPWConfigSetup> _dicConfigSetups = new Dictionary<IPWMeasurementMethod, IPWConfigSetup>();

    /// <summary>
    /// Each hooked config setup info maps to the channel list hooked for it, used when Channels is
    /// replaced.
    /// </summary>
    private Dictionary<IPWConfigSetupInfo, IReadOnlyList<IPWChannel>> _dicChannels = new Dictionary<IPWConfigSetupInfo, IReadOnlyList<IPWChannel>>();

    /// <summary>
    /// Cached effective multi-cycle state. Only a flip of this value raises a request from the
    /// cycle-related handlers.
    /// </summary>
    private bool _multiCylceMode;

    #region Defer Deploy
    /// <summary>
    /// Nesting depth of BeginDeferDeploy calls. It is changed only through Interlocked.
    /// </summary>
    private int _deployDeferCounter;
    /// <summary>
    /// Set when a request was held back by a deferral or a running update action. Cleared when a
    /// request is actually raised or replayed.
    /// </summary>
    private bool _notificationSupressed;

    internal delegate void BoolEventHandler(object sender, bool value);

    /// <summary>
    /// The bool tells handlers whether result sheets should be created.
    /// </summary>
    internal event BoolEventHandler DeployRequested;

    /// <summary>
    /// Raises DeployRequested only when nothing defers it; otherwise it only marks a request as
    /// pending. Several changes during a deferral therefore collapse into one later request. The
    /// createResultSheets value of a held-back request is not kept.
    /// </summary>
    private void FireDeployRequested(bool createResultSheets = true)
    {
      if (_deployDeferCounter > 0)
      {
        _notificationSupressed = true;
        return;
      }


      if (UpdatePerformanceManager.CurrentAction != UpdatePerformanceManager.Action.None)
      {
        _notificationSupressed = true;
        return;
      }

      _notificationSupressed = false;
      DeployRequested?.Invoke(this, createResultSheets);
    }

    /// <summary>
    /// Must be paired with EndDeferDeploy, and nesting is allowed. For example, two Begin calls
    /// need two End calls before anything is raised.
    /// </summary>
    internal void BeginDeferDeploy()
    {
      Interlocked.Increment(ref _deployDeferCounter);
    }

    /// <summary>
    /// Only the End call that brings the counter to zero replays a pending request, and always with
    /// createResultSheets true. With fireEvent false the pending flag is still cleared, so the
    /// held-back request is dropped. If the update manager is busy at that moment,
    /// FireDeployRequested marks the request pending again.
    /// </summary>
    internal void EndDeferDeploy(bool fireEvent = true)
    {
      if (Interlocked.Decrement(ref _deployDeferCounter) == 0 && _notificationSupressed)
      {
        _notificationSupressed = false;
        if (fireEvent)
          FireDeployRequested(true);
      }
    }
    #endregion

    #region Setup and Connect controls
    /// <summary>
    /// Moves all handlers from the previous setup to the given one. Unhooking first, including the
    /// Preferences handler, keeps repeated calls from attaching a handler twice. The cached cycle
    /// and averaging modes are reset from the new setup and current preferences without raising a
    /// request.
    /// </summary>
    internal void SetupControl(IPWSetup powerWizardSetup, IAcquisitionSetup acquisitionSetup)
    {
      // The as-cast passes null when the setup does not implement INotifyPropertyChanged. The
      // direct cast used for the acquisition setup throws in that case instead.
      PropertyChanged.UnhookPropertyChanged(_powerWizardSetup as INotifyPropertyChanged, OnSetupPropertyChanged);
      PropertyChanged.UnhookPropertyChanged((INotifyPropertyChanged)_acquisitionSetup, OnAcquisitionSetupPropertyChanged);
      UnhookDiagram(_powerWizardSetup?.Diagram);
      PropertyChanged.UnhookPropertyChanged(Preferences.Instance, OnPreferencesPropertyChanged);

      _powerWizardSetup = powerWizardSetup;
      _acquisitionSetup = acquisitionSetup;
      _multiCylceMode = AcquisitionModeSetup_Cycle.IsMultiCycleSetup(_acquisitionSetup);
      _averageMode = Preferences.Instance.AveragerSettings.Mode;
      _fluctuationMode = Preferences.Instance.FluctuationSettings.Mode;

      PropertyChanged.HookPropertyChanged(_powerWizardSetup as INotifyPropertyChanged, OnSetupPropertyChanged);
      PropertyChanged.HookPropertyChanged((INotifyPropertyChanged)_acquisitionSetup, OnAcquisitionSetupPropertyChanged);
      HookDiagram(_powerWizardSetup?.Diagram);
      PropertyChanged.HookPropertyChanged(Preferences.Instance, OnPreferencesPropertyChanged);
    }

    /// <summary>
    /// Only a change of the mode raises a request; other averager or fluctuation settings do not.
    /// </summary>
    private void OnPreferencesPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        case nameof(Preferences.AveragerSettings):
          if (CheckIfAverageModeChanged(Preferences.Instance.AveragerSettings))
            FireDeployRequested();
          break;

        case nameof(Preferences.FluctuationSettings):
          if (CheckIfFluctuationModeChanged(Preferences.Instance.FluctuationSettings))
            FireDeployRequested();
          break;
      }
    }

    /// <summary>
    /// Toggling UseAcquisitionCycleSetup raises a request only if the effective multi-cycle state
    /// flips. A change of the cycle count or cycle provider always calls FireDeployRequested.
    /// </summary>
    private void OnSetupPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        case nameof(_powerWizardSetup.UseAcquisitionCycleSetup):
          if (CheckIfCycleModeChanged(_powerWizardSetup, _acquisitionSetup))
            FireDeployRequested();
          break;

        case nameof(_powerWizardSetup.AcquisitionNrOfCycles):
        case nameof(_powerWizardSetup.AcquisitionCycleProvider):
          FireDeployRequested();
          break;
      }
    }

    /// <summary>
    /// Reacts to any property of the acquisition setup, but only a flip of the effective
    /// multi-cycle state raises a request.
    /// </summary>
    private void OnAcquisitionSetupPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (CheckIfCycleModeChanged(_powerWizardSetup, _acquisitionSetup))
        FireDeployRequested();
    }

    /// <summary>
    /// Multi-cycle mode is on only when the setup opts into the acquisition cycle setup and that
    /// setup is multi-cycle. If either argument is null, the cached value stays and the result is
    /// false. Example: cached false, UseAcquisitionCycleSetup true and a multi-cycle acquisition
    /// setup return true and cache true; a repeat call then returns false.
    /// </summary>
    private bool CheckIfCycleModeChanged(IPWSetup powerWizardSetup, IAcquisitionSetup acquisitionSetup)
    {
      bool oldMultiCycle = _multiCylceMode;
      if ((acquisitionSetup != null) && (powerWizardSetup != null))
        _multiCylceMode = powerWizardSetup.UseAcquisitionCycleSetup && AcquisitionModeSetup_Cycle.IsMultiCycleSetup(acquisitionSetup);

      return oldMultiCycle != _multiCylceMode;
    }

    /// <summary>
    /// Stores the new mode and reports whether it differs from the stored one. Null settings keep
    /// the stored mode and return false.
    /// </summary>
    private bool CheckIfAverageModeChanged(IPWAveragerSettings averagerSettings)
    {
      PWAveragingMode oldAverageMode = _averageMode;
      if (averagerSettings != null)
        _averageMode = averagerSettings.Mode;

      return oldAverageMode != _averageMode;
    }

    /// <summary>
    /// Same compare-and-store rule as CheckIfAverageModeChanged, applied to the fluctuation mode.
    /// </summary>
    private bool CheckIfFluctuationModeChanged(IPWFluctuationSettings fluctuationSettings)
    {
      PWFluctuationMode oldFluctuationMode = _fluctuationMode;
      if (fluctuationSettings != null)
        _fluctuationMode = fluctuationSettings.Mode;

      return oldFluctuationMode != _fluctuationMode;
    }

    /// <summary>
    /// Attaches handlers to the diagram and, recursively, to its blocks and efficiency blocks.
    /// UnhookDiagram mirrors it.
    /// </summary>
    private void HookDiagram(IPWDiagram diagram)
    {
      PropertyChanged.HookPropertyChanged(diagram as INotifyPropertyChanged, OnDiagramPropertyChanged);
      HookBlocks(diagram?.Blocks);
      HookEfficiencyBlocks(diagram?.EfficiencyBlocks);
    }

    private void UnhookDiagram(IPWDiagram diagram)
    {
      PropertyChanged.UnhookPropertyChanged(diagram as INotifyPropertyChanged, OnDiagramPropertyChanged);
      UnhookBlocks(diagram?.Blocks);
      UnhookEfficiencyBlocks(diagram?.EfficiencyBlocks);
    }

    private void OnDiagramPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
    }

    /// <summary>
    /// Subscribes to collection changes first, so blocks added or removed later get hooked or
    /// unhooked. It then hooks the blocks present now.
    /// </summary>
    private void HookBlocks(ObservableCollection<IPWBlock> blocks)
    {
      if (blocks != null)
      {
        blocks.CollectionChanged += OnBlocksCollectionChanged;
        foreach (IPWBlock block in blocks)
        {
          HookBlock(block);
        }
      }
    }

    private void UnhookBlocks(ObservableCollection<IPWBlock> blocks)
    {
      if (blocks != null)
      {
        blocks.CollectionChanged -= OnBlocksCollectionChanged;
        foreach (IPWBlock block in blocks)
        {
          UnhookBlock(block);
        }
      }
    }

    /// <summary>
    /// Unhooks removed items before hooking new ones, so a Replace both detaches the old block and
    /// attaches the new one. A Reset event carries no item lists, so nothing is rehooked and no
    /// request is raised.
    /// </summary>
    private void OnBlocksCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      bool changed = false;
      if (e?.OldItems != null)
      {
        foreach (var oldItem in e.OldItems)
        {
          var block = oldItem as IPWBlock;
          UnhookBlock(block);
          changed = true;
        }
      }

      if (e?.NewItems != null)
      {
        foreach (var newItem in e.NewItems)
        {
          var block = newItem as IPWBlock;
          HookBlock(block);
          changed = true;
        }
      }

      if (changed)
        FireDeployRequested();
    }

    /// <summary>
    /// Hooks the block and both its input and output connector collections; both collections share
    /// the same handlers.
    /// </summary>
    private void HookBlock(IPWBlock block)
    {
      PropertyChanged.HookPropertyChanged(block as INotifyPropertyChanged, OnBlockPropertyChanged);
      HookConnectors(block?.Inputs);
      HookConnectors(block?.Outputs);
    }

    private void UnhookBlock(IPWBlock block)
    {
      PropertyChanged.UnhookPropertyChanged(block as INotifyPropertyChanged, OnBlockPropertyChanged);
      UnhookConnectors(block?.Inputs);
      UnhookConnectors(block?.Outputs);
    }

    /// <summary>
    /// Only renaming a block raises a request.
    /// </summary>
    private void OnBlockPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        case nameof(IPWBlock.Name):
          FireDeployRequested();
          break;
      }
    }

    private void HookConnectors(ObservableCollection<IPWBlockConnector> connectors)
    {
      if (connectors != null)
      {
        connectors.CollectionChanged += OnConnectorsCollectionChanged;

        foreach (var connector in connectors)
        {
          HookConnector(connector);
        }
      }
    }

    private void UnhookConnectors(ObservableCollection<IPWBlockConnector> connectors)
    {
      if (connectors != null)
      {
        connectors.CollectionChanged -= OnConnectorsCollectionChanged;

        foreach (var connector in connectors)
        {
          UnhookConnector(connector);
        }
      }
    }

    /// <summary>
    /// Same remove-then-add handling as OnBlocksCollectionChanged. The handler serves every hooked
    /// input and output collection, whichever block owns it.
    /// </summary>
    private void OnConnectorsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      bool changed = false;
      if (e?.OldItems != null)
      {
        foreach (var oldItem in e.OldItems)
        {
          var connector = oldItem as IPWBlockConnector;
          UnhookConnector(connector);
          changed = true;
        }
      }

      if (e?.NewItems != null)
      {
        foreach (var newItem in e.NewItems)
        {
          var connector = newItem as IPWBlockConnector;
          HookConnector(connector);
          changed = true;
        }
      }

      if (changed)
        FireDeployRequested();
    }

    /// <summary>
    /// Records the point before hooking it, so a later MeasurementPoint change knows which point to
    /// unhook. A null point is recorded as well.
    /// </summary>
    private void HookConnector(IPWBlockConnector blockConnector)
    {
      PropertyChanged.HookPropertyChanged(blockConnector as INotifyPropertyChanged, OnBlockConnectorPropertyChanged);

      if (blockConnector != null)
        _dicMeasurementPoints[blockConnector] = blockConnector.MeasurementPoint;
      HookMeasurementPoint(blockConnector?.MeasurementPoint);
    }

    /// <summary>
    /// Unhooks the point the connector holds now, then drops the connector's dictionary entry.
    /// </summary>
    private void UnhookConnector(IPWBlockConnector blockConnector)
    {
      PropertyChanged.UnhookPropertyChanged(blockConnector as INotifyPropertyChanged, OnBlockConnectorPropertyChanged);
      UnhookMeasurementPoint(blockConnector?.MeasurementPoint);

      if (blockConnector != null)
        _dicMeasurementPoints.Remove(blockConnector);
    }

    /// <summary>
    /// On a MeasurementPoint change, the previous point is read from the dictionary because the
    /// connector already returns the new one. The indexer requires that the connector was hooked
    /// through HookConnector. The entry is updated only after the rehook.
    /// </summary>
    private void OnBlockConnectorPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        case nameof(IPWBlockConnector.MeasurementPoint):
          {
            var blockConnector = sender as IPWBlockConnector;
            if (blockConnector != null)
            {
              UnhookMeasurementPoint(_dicMeasurementPoints[blockConnector]);
              HookMeasurementPoint(blockConnector.MeasurementPoint);
              _dicMeasurementPoints[blockConnector] = blockConnector.MeasurementPoint;
            }

            FireDeployRequested();
          }
          break;

        case nameof(IPWBlockConnector.Name):
          FireDeployRequested();
          break;
      }
    }

    /// <summary>
    /// Hooks the point, then records and hooks its measurement method and its cycle provider, the
    /// two children that can be swapped later.
    /// </summary>
    private void HookMeasurementPoint(IPWMeasurementPoint measurementPoint)
    {
      PropertyChanged.HookPropertyChanged(measurementPoint as INotifyPropertyChanged,
                                          OnMeasurementPointPropertyChanged);

      if (measurementPoint != null)
        _dicMeasurementMethods[measurementPoint] = measurementPoint.MeasurementMethod;
      HookMeasurementMethod(measurementPoint?.MeasurementMethod);

      if (measurementPoint != null)
        _dicCycleProviderss[measurementPoint] = measurementPoint.CycleProvider;
      HookCycleProvider(measurementPoint?.CycleProvider);
    }

    private void UnhookMeasurementPoint(IPWMeasurementPoint measurementPoint)
    {
      PropertyChanged.UnhookPropertyChanged(measurementPoint as INotifyPropertyChanged,
                                            OnMeasurementPointPropertyChanged);

      UnhookMeasurementMethod(measurementPoint?.MeasurementMethod);
      if (measurementPoint != null)
        _dicMeasurementMethods.Remove(measurementPoint);

      UnhookCycleProvider(measurementPoint?.CycleProvider);
      if (measurementPoint != null)
        _dicCycleProviderss.Remove(measurementPoint);
    }

    /// <summary>
    /// Swaps of the method or cycle provider rehook the subtree through the dictionaries before
    /// raising a request. Changes of Enabled or Name only raise one.
    /// </summary>
    private void OnMeasurementPointPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        case nameof(IPWMeasurementPoint.MeasurementMethod):
          {
            var measurementPoint = sender as IPWMeasurementPoint;
            if (measurementPoint != null)
            {
              UnhookMeasurementMethod(_dicMeasurementMethods[measurementPoint]);
              HookMeasurementMethod(measurementPoint.MeasurementMethod);
              _dicMeasurementMethods[measurementPoint] = measurementPoint.MeasurementMethod;
            }
            
            FireDeployRequested();
          }
          break;

        case nameof(IPWMeasurementPoint.CycleProvider):
          {
            var measurementPoint = sender as IPWMeasurementPoint;
            if (measurementPoint != null)
            {
              UnhookCycleProvider(_dicCycleProviderss[measurementPoint]);
              HookCycleProvider(measurementPoint.CycleProvider);
              _dicCycleProviderss[measurementPoint] = measurementPoint.CycleProvider;
            }
            
            FireDeployRequested();
          }
          break;

        case nameof(IPWMeasurementPoint.Enabled):
        case nameof(IPWMeasurementPoint.Name):
          FireDeployRequested();
          break;
      }
    }

    /// <summary>
    /// The casts require OptionalFormulas and SelectedHarmonicsChannels to be ObservableCollection
    /// instances; otherwise an InvalidCastException is thrown. Any change to either collection
    /// calls FireDeployRequested.
    /// </summary>
    private void HookMeasurementMethod(IPWMeasurementMethod measurementMethod)
    {
      PropertyChanged.HookPropertyChanged(measurementMethod as INotifyPropertyChanged,
                                          OnMeasurementMethodPropertyChanged);
      if (measurementMethod != null)
      {
        _dicConfigSetups[measurementMethod] = measurementMethod.ConfigSetup;
        ((ObservableCollection<PWOptionalFormulas>)measurementMethod.OptionalFormulas).CollectionChanged +=
          OnMeasurementMethodOptionalFormulasCollectionChanged;

        ((ObservableCollection<IPWChannel>)measurementMethod.SelectedHarmonicsChannels).CollectionChanged +=
          OnMeasurementMethodSelectedHarmonicsChannelsCollectionChanged;
      }

      // Some subproperties of Config Setup are triggering subproperties of MM so there's no way to know about 
      // action execution deferral. So in this situation we need to hook into an action triggering only once
      // e.g.: HasPhaseSwapping is being toggled when any power measure is being changed on Block Editors (for User)
      HookConfigSetup(measurementMethod?.ConfigSetup);
    }

    /// <summary>
    /// Unhooks the config setup first, then the collection handlers, and removes the method's
    /// config setup entry last.
    /// </summary>
    private void UnhookMeasurementMethod(IPWMeasurementMethod measurementMethod)
    {
      PropertyChanged.UnhookPropertyChanged(measurementMethod as INotifyPropertyChanged,
                                            OnMeasurementMethodPropertyChanged);
      UnhookConfigSetup(measurementMethod?.ConfigSetup);

      if (measurementMethod != null)
      {
        ((ObservableCollection<PWOptionalFormulas>)measurementMethod.OptionalFormulas).CollectionChanged -=
          OnMeasurementMethodOptionalFormulasCollectionChanged;

        ((ObservableCollection<IPWChannel>)measurementMethod.SelectedHarmonicsChannels).CollectionChanged -=
          OnMeasurementMethodSelectedHarmonicsChannelsCollectionChanged;

        _dicConfigSetups.Remove(measurementMethod);
      }
    }

    private void OnMeasurementMethodPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        case nameof(IPWMeasurementMethod.ConfigSetup):
          {
            var measurementMethod = sender as IPWMeasurementMethod;
            if (measurementMethod != null)
            {
              UnhookConfigSetup(_dicConfigSetups[measurementMethod]);
              HookConfigSetup(measurementMethod.ConfigSetup);
              _dicConfigSetups[measurementMethod] = measurementMethod.ConfigSetup;
            }
           
            FireDeployRequested();
          }
          break;

        case nameof(IPWMeasurementMethod.HarmonicsRatedFundamentalFrequency):
          FireDeployRequested();
          break;

        // nameof yields only the member name, so this case matches a MeasureAtA change raised by
        // any hooked measurement method, not only the gearbox type.
        case nameof(IPWGearboxMeasurementMethod.MeasureAtA):
          {
            var measurementMethod = sender as IPWMeasurementMethod;
            if (measurementMethod != null && measurementMethod.OptionalFormulas.Contains((PWOptionalFormulas)(-2))) // UFLF voltage: not among 022's formulas
              FireDeployRequested();
          }
          break;
      }
    }

    private void OnMeasurementMethodOptionalFormulasCollectionChanged(object sender,
                                                                      NotifyCollectionChangedEventArgs e)
    {
      FireDeployRequested();
    }

    private void OnMeasurementMethodSelectedHarmonicsChannelsCollectionChanged(object sender,
                                                                               NotifyCollectionChangedEventArgs e)
    {
      FireDeployRequested();
    }

    /// <summary>
    /// Hooks the config setup and its info object. Within this subtree, requests come only from
    /// Channels changes on the info object.
    /// </summary>
    private void HookConfigSetup(IPWConfigSetup configSetup)
    {
      PropertyChanged.HookPropertyChanged(configSetup as INotifyPropertyChanged, OnConfigSetupPropertyChanged);
      HookConfigSetupInfo(configSetup?.ConfigSetupInfo);
    }

    private void UnhookConfigSetup(IPWConfigSetup configSetup)
    {
      PropertyChanged.UnhookPropertyChanged(configSetup as INotifyPropertyChanged, OnConfigSetupPropertyChanged);
      UnhookConfigSetupInfo(configSetup?.ConfigSetupInfo);
    }

    private void OnConfigSetupPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
    }

    /// <summary>
    /// Records the current channel list, so that same list can be unhooked after Channels is
    /// replaced.
    /// </summary>
    private void HookConfigSetupInfo(IPWConfigSetupInfo configSetupInfo)
    {
      PropertyChanged.HookPropertyChanged(configSetupInfo as INotifyPropertyChanged,
                                          OnConfigSetupInfoPropertyChanged);

      if (configSetupInfo != null)
        _dicChannels[configSetupInfo] = configSetupInfo.Channels;
      HookChannels(configSetupInfo?.Channels);
    }

    /// <summary>
    /// Unhooks the recorded channel list, not the current one, and accepts an info object that was
    /// never recorded.
    /// </summary>
    private void UnhookConfigSetupInfo(IPWConfigSetupInfo configSetupInfo)
    {
      PropertyChanged.UnhookPropertyChanged(configSetupInfo as INotifyPropertyChanged,
                                            OnConfigSetupInfoPropertyChanged);

      if (configSetupInfo != null)
      {
        if (_dicChannels.ContainsKey(configSetupInfo))
          UnhookChannels(_dicChannels[configSetupInfo]);
        _dicChannels.Remove(configSetupInfo);
      }
    }

    /// <summary>
    /// Relies on the info having been recorded by HookConfigSetupInfo, since the dictionary indexer
    /// is used without a check.
    /// </summary>
    private void OnConfigSetupInfoPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == nameof(IPWConfigSetupInfo.Channels))
      {
        var configSetupInfo = sender as IPWConfigSetupInfo;
        if (configSetupInfo != null)
        {
          UnhookChannels(_dicChannels[configSetupInfo]);
          HookChannels(configSetupInfo?.Channels);
          _dicChannels[configSetupInfo] = configSetupInfo?.Channels;
        }

        FireDeployRequested();
      }
    }

    /// <summary>
    /// A null list hooks nothing.
    /// </summary>
    private void HookChannels(IReadOnlyList<IPWChannel> channels)
    {
      if (channels == null)
        return;

      foreach (var channel in channels)
      {
        HookChannel(channel);
      }
    }

    private void UnhookChannels(IReadOnlyList<IPWChannel> channels)
    {
      if (channels == null)
        return;

      foreach (var channel in channels)
      {
        UnhookChannel(channel);
      }
    }

    private void HookChannel(IPWChannel channel)
    {
      PropertyChanged.HookPropertyChanged(channel as INotifyPropertyChanged, OnChannelPropertyChanged);
    }

    private void UnhookChannel(IPWChannel channel)
    {
      PropertyChanged.UnhookPropertyChanged(channel as INotifyPropertyChanged, OnChannelPropertyChanged);
    }

    private void OnChannelPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
    }

    /// <summary>
    /// Providers need no record of their own here; swaps are tracked in _dicCycleProviderss by the
    /// owning measurement point.
    /// </summary>
    private void HookCycleProvider(IPWCycleProvider cycleProvider)
    {
      PropertyChanged.HookPropertyChanged(cycleProvider as INotifyPropertyChanged,
                                          OnCycleProviderPropertyChanged);
    }

    private void UnhookCycleProvider(IPWCycleProvider cycleProvider)
    {
      PropertyChanged.UnhookPropertyChanged(cycleProvider as INotifyPropertyChanged,
                                            OnCycleProviderPropertyChanged);
    }

    /// <summary>
    /// Source and Link come from two different interfaces. Because nameof yields just the name,
    /// either name raised by any hooked provider calls FireDeployRequested.
    /// </summary>
    private void OnCycleProviderPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        case nameof(IPWCycleDetector.Source):
        case nameof(IPWCycleProviderLink.Link):
          FireDeployRequested();
          break;
      }
    }

    /// <summary>
    /// Efficiency blocks form a separate branch of the diagram. They use the same pattern as
    /// blocks: subscribe to the collection, then hook the items.
    /// </summary>
    private void HookEfficiencyBlocks(ObservableCollection<IPWEfficiencyBlock> efficiencyBlocks)
    {
      if (efficiencyBlocks != null)
      {
        efficiencyBlocks.CollectionChanged += OnEfficiencyBlocksCollectionChanged;

        foreach (var efficiencyBlock in efficiencyBlocks)
        {
          HookEfficiencyBlock(efficiencyBlock);
        }
      }
    }

    private void UnhookEfficiencyBlocks(ObservableCollection<IPWEfficiencyBlock> efficiencyBlocks)
    {
      if (efficiencyBlocks != null)
      {
        efficiencyBlocks.CollectionChanged -= OnEfficiencyBlocksCollectionChanged;

        foreach (var efficiencyBlock in efficiencyBlocks)
        {
          UnhookEfficiencyBlock(efficiencyBlock);
        }
      }
    }

    /// <summary>
    /// Same remove-then-add handling as for blocks; Reset events raise nothing.
    /// </summary>
    private void OnEfficiencyBlocksCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      bool changed = false;
      if (e?.OldItems != null)
      {
        foreach (var oldItem in e.OldItems)
        {
          var efficiencyBlock = oldItem as IPWEfficiencyBlock;
          UnhookEfficiencyBlock(efficiencyBlock);
          changed = true;
        }
      }
      
      if (e?.NewItems != null)
      {
        foreach (var newItem in e.NewItems)
        {
          var efficiencyBlock = newItem as IPWEfficiencyBlock;
          HookEfficiencyBlock(efficiencyBlock);
          changed = true;
        }
      }

      if (changed)
        FireDeployRequested();
    }

    /// <summary>
    /// Hooks the block and both its input and output item collections with the same handlers.
    /// </summary>
    private void HookEfficiencyBlock(IPWEfficiencyBlock efficiencyBlock)
    {
      PropertyChanged.HookPropertyChanged(efficiencyBlock as INotifyPropertyChanged, OnEfficiencyBlockPropertyChanged);

      HookEfficiencyItems(efficiencyBlock?.Inputs);
      HookEfficiencyItems(efficiencyBlock?.Outputs);
    }

    private void UnhookEfficiencyBlock(IPWEfficiencyBlock efficiencyBlock)
    {
      PropertyChanged.UnhookPropertyChanged(efficiencyBlock as INotifyPropertyChanged,
                                            OnEfficiencyBlockPropertyChanged);

      UnhookEfficiencyItems(efficiencyBlock?.Inputs);
      UnhookEfficiencyItems(efficiencyBlock?.Outputs);
    }

    /// <summary>
    /// Renames and changes of the efficiency direction calculation raise requests.
    /// </summary>
    private void OnEfficiencyBlockPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        case nameof(IPWEfficiencyBlock.Name):
        case nameof(IPWEfficiencyBlock.EfficiencyDirectionCalculation):
          FireDeployRequested();
          break;
      }
    }

    private void HookEfficiencyItems(ObservableCollection<IPWEfficiencyItem> efficiencyItems)
    {
      if (efficiencyItems != null)
      {
        efficiencyItems.CollectionChanged += OnEfficiencyItemsCollectionChanged;

        foreach (var efficiencyItem in efficiencyItems)
        {
          HookEfficiencyItem(efficiencyItem);
        }
      }
    }

    private void UnhookEfficiencyItems(ObservableCollection<IPWEfficiencyItem> efficiencyItems)
    {
      if (efficiencyItems != null)
      {
        efficiencyItems.CollectionChanged -= OnEfficiencyItemsCollectionChanged;

        foreach (var efficiencyItem in efficiencyItems)
        {
          UnhookEfficiencyItem(efficiencyItem);
        }
      }
    }

    /// <summary>
    /// Same remove-then-add handling, applied to any hooked input or output item collection.
    /// </summary>
    private void OnEfficiencyItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      bool changed = false;
      if (e?.OldItems != null)
      {
        foreach (var oldItem in e.OldItems)
        {
          var efficiencyItem = oldItem as IPWEfficiencyItem;
          UnhookEfficiencyItem(efficiencyItem);
          changed = true;
        }
      }

      if (e?.NewItems != null)
      {
        foreach (var newItem in e.NewItems)
        {
          var efficiencyItem = newItem as IPWEfficiencyItem;
          HookEfficiencyItem(efficiencyItem);
          changed = true;
        }
      }

      if (changed)
        FireDeployRequested();
    }

    private void HookEfficiencyItem(IPWEfficiencyItem efficiencyItem)
    {
      PropertyChanged.HookPropertyChanged(efficiencyItem as INotifyPropertyChanged, OnEfficiencyItemPropertyChanged);
    }

    private void UnhookEfficiencyItem(IPWEfficiencyItem efficiencyItem)
    {
      PropertyChanged.UnhookPropertyChanged(efficiencyItem as INotifyPropertyChanged, OnEfficiencyItemPropertyChanged);
    }

    /// <summary>
    /// Only renaming an efficiency item raises a request.
    /// </summary>
    private void OnEfficiencyItemPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        case nameof(IPWEfficiencyItem.Name):
          FireDeployRequested();
          break;
      }
    }
    #endregion
  }
}
