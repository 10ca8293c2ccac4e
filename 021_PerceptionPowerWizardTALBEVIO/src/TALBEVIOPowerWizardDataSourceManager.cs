/*
 * Keeps a read-only observable list of data providers, one per register or array pool entry under
 * "Active.RTFormulas." in the data manager. The constructor wraps the list, calls Hook, then loads
 * the entries that already exist through the same handler used for added entries. The Added and
 * Removed handlers each copy the current providers, change the copy and apply it with SyncRange.
 * Disposal calls Unhook.
 */
using DataSrcManager;
using Perception.Common;
using Perception.Core.Property;
using Perception.PowerWizard.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;

namespace Perception.PowerWizard.TALBEVIO
{
  [Export(typeof(IPWDataSourceManager))]
  public partial class TALBEVIOPowerWizardDataSourceManager : PropertyChanged, IPWDataSourceManager
  {
    /// <summary>
    /// Only this manager modifies the list; SyncRange applies each edited copy to it.
    /// </summary>
    private RangeObservableCollection<IPWDataProvider> _dataSourceDataProviders = new RangeObservableCollection<IPWDataProvider>();
    /// <summary>
    /// Read-only view over the list, given out as DataSources.
    /// </summary>
    private ReadOnlyObservableCollection<IPWDataProvider> _publicDataSourceDataProviders;

    public TALBEVIOPowerWizardDataSourceManager()
    {
      _publicDataSourceDataProviders = new ReadOnlyObservableCollection<IPWDataProvider>(_dataSourceDataProviders);

      Hook();
      InitDataSources();
    }


    private void InitDataSources()
    {
      PoolEntries poolEntries = DataManagerWrapper.DataManager.PoolEntries;
      if (poolEntries != null)
      {
        Array names;
        // Fetches names matching the pattern for registers, arrays and one more flag value. They
        // are handled like names that were just added.
        poolEntries.GetNames("Active.RTFormulas.*", PoolEntryType.Register | PoolEntryType.Array | (PoolEntryType)16, out names);
        PoolEntries_Added(names);
      }
    }

    /// <summary>
    /// Names outside "Active.RTFormulas." and names no longer found in the pool are skipped.
    /// </summary>
    private void PoolEntries_Removed(object Names)
    {
      PoolEntries poolEntries = DataManagerWrapper.DataManager.PoolEntries;
      if (poolEntries == null)
        return;
      Array names = Names as Array;
      if (names == null)
        return;

      List<IPWDataProvider> newDataSourceDataProviders = new List<IPWDataProvider>();
      newDataSourceDataProviders.AddRange(_dataSourceDataProviders.ReadOnlyCollection);

      foreach (string name in names)
      {
        if (string.IsNullOrEmpty(name) || !name.StartsWith("Active.RTFormulas."))
          continue;
        PoolEntry poolEntry = poolEntries[name];
        if (poolEntry == null)
          continue;

        IPWDataProvider toDelete = new ActiveRecordingDataSourceDataProvider(name,"Active.RTFormulas");

        // Matches by ID against a provider built from the name, so every entry with that ID is
        // removed.
        newDataSourceDataProviders.RemoveAll(dsp =>
        {
          return dsp.ID == toDelete.ID;
        });
      }
      _dataSourceDataProviders.SyncRange(newDataSourceDataProviders);
    }

    /// <summary>
    /// Only register or array entries become providers, so names fetched for the extra flag alone
    /// are dropped. DataProviderComparor(false) prevents duplicates.
    /// </summary>
    private void PoolEntries_Added(Object Names)
    {
      PoolEntries poolEntries = DataManagerWrapper.DataManager.PoolEntries;
      if (poolEntries == null)
        return;
      Array names = Names as Array;
      if (names == null)
        return;

      List<IPWDataProvider> newDataSourceDataProviders = new List<IPWDataProvider>();
      newDataSourceDataProviders.AddRange(_dataSourceDataProviders.ReadOnlyCollection);

      foreach (string name in names)
      {
        if (string.IsNullOrEmpty(name) || !name.StartsWith("Active.RTFormulas."))
          continue;
        PoolEntry poolEntry = poolEntries[name];
        if (poolEntry == null)
          continue;
        PoolEntryType type = poolEntry.EntryType;
        if (type.HasFlag(PoolEntryType.Register) || type.HasFlag(PoolEntryType.Array))
        {
          IPWDataProvider dataSourceDataProvider = new ActiveRecordingDataSourceDataProvider(name,"Active.RTFormulas");

          if (!newDataSourceDataProviders.Contains(dataSourceDataProvider, new DataProviderComparor(false)))
          {
            newDataSourceDataProviders.Add(dataSourceDataProvider);
          }
        }
      }
      // The whole list is applied in one SyncRange call, not item by item.
      _dataSourceDataProviders.SyncRange(newDataSourceDataProviders);
    }

    ReadOnlyObservableCollection<IPWDataProvider> IPWDataSourceManager.DataSources => _publicDataSourceDataProviders;

    protected override void DisposeInternal(bool disposing)
    {
      if (disposing)
      {
        Unhook();
      }

      base.DisposeInternal(disposing);
    }

  }
}
