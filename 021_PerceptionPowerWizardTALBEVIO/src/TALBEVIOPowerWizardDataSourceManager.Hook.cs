/*
 * Subscribes the manager to the data pool's COM entry events and unsubscribes it again. Hook looks
 * up the _IPoolEntriesEvents connection point on the pool entries object and advises a sink that
 * hands each Added or Removed call to PoolEntries_Added or PoolEntries_Removed. Unhook unadvises
 * with the cookie saved by Advise.
 */
using System;
using System.Runtime.InteropServices.ComTypes;
using DataSrcManager;
using Perception.Common;

namespace Perception.PowerWizard.TALBEVIO
{
  /// <summary>
  /// Follows the data pool: the names of entries that get or lose their data source arrive through
  /// the pool's connection point (_IPoolEntriesEvents) and go to PoolEntries_Added/Removed.
  /// </summary>
  public partial class TALBEVIOPowerWizardDataSourceManager
  {
    private IConnectionPoint _connectionPoint;
    private int _cookie;

    private void Hook()
    {
      IConnectionPointContainer container = DataManagerWrapper.DataManager.PoolEntries as IConnectionPointContainer;
      // A second Hook while still subscribed returns here, so only one sink is advised at a time.
      if (container == null || _connectionPoint != null)
        return;
      Guid events = typeof(_IPoolEntriesEvents).GUID;
      container.FindConnectionPoint(ref events, out _connectionPoint);
      _connectionPoint?.Advise(new PoolEntriesSink(this), out _cookie);
    }

    private void Unhook()
    {
      if (_connectionPoint == null)
        return;
      _connectionPoint.Unadvise(_cookie);
      // Clearing the field lets a later Hook subscribe again.
      _connectionPoint = null;
    }

    private class PoolEntriesSink : _IPoolEntriesEvents
    {
      private readonly TALBEVIOPowerWizardDataSourceManager _manager;

      internal PoolEntriesSink(TALBEVIOPowerWizardDataSourceManager manager)
      {
        _manager = manager;
      }

      public void Added(object Names)
      {
        _manager.PoolEntries_Added(Names);
      }

      public void Removed(object Names)
      {
        _manager.PoolEntries_Removed(Names);
      }
    }
  }
}
