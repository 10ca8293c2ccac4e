/*
 * Exposes, for one harmonic order, a list with one item per harmonics trace, each item giving that
 * order's amplitude and frequency from its trace. OrderSeries keeps the order number and the trace
 * collection, and builds an OrdersCollection only when Elements is first read. OrdersCollection
 * attaches to the trace collection and creates an OrderItem for each trace through
 * CreateLinkedItem. Each OrderItem caches the trace's entry for its order and refreshes it
 * whenever the trace reports an "Orders" change.
 */
using Perception.Core.Binding;
using Perception.Core.Property;
using Perception.HarmonicAnalysis.Data.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;


namespace Perception.HarmonicAnalysis.Data.ViewModel.Data
{

  public class OrderSeries               
    : PropertyChanged
    , IOrderSeries
    {
    #region
    /// <summary>
    /// Listens to its owning trace from construction until disposal, so it must be disposed to
    /// release the PropertyChanged hook on the owner.
    /// </summary>
    public class OrderItem
      : PropertyChanged
        , IOrderItem
    {
      /// <summary>
      /// Shared placeholder made by the private constructor, with no owner and no order info, so
      /// its Amplitude and Frequency read NaN.
      /// </summary>
      private static OrderItem _empty = new OrderItem();
      private IOrderInfo _orderInfo;
      private IHarmonicsTraceDataViewModel _owner;
      private int _order;

      private OrderItem()
      {
      }

      private bool IsEmpty
      {
        get
        {
          return this == Empty;
        }
      }

      public OrderItem(IHarmonicsTraceDataViewModel owner, int order)
      {
        _order = order;
        _owner = owner;
        // The cache is filled before hooking the owner, so the item already has values when the
        // first change arrives.
        UpdateOrderInfo();

        HookPropertyChanged(owner, OnOwnerChanged);
      }


      protected override void DisposeInternal(bool disposing)
      {
        if (disposing)
        {
          UnhookPropertyChanged(_owner, OnOwnerChanged);
        }
        base.DisposeInternal(disposing);
      }

      private void OnOwnerChanged(object sender, PropertyChangedEventArgs e)
      {
        // Only a change to the owner's order list matters: the entry at the same index is read
        // again, then bindings are told that both derived values may differ.
        if (e.PropertyName == "Orders")
        {
          UpdateOrderInfo();
          NotifyPropertyChanged("Amplitude");
          NotifyPropertyChanged("Frequency");
        }
      }

      private void UpdateOrderInfo()
      {
        IReadOnlyList<IOrderInfo> orders = _owner.Orders;
        // An order past the end of the list leaves no entry; with order 5 and three entries,
        // _orderInfo becomes null and both values read NaN.
        if (_order < orders.Count)
        {
          _orderInfo = orders[_order];
        }
        else
        {
          _orderInfo = null;
        }
      }
      public static OrderItem Empty
      {
        get
        {
          return _empty;
        }
      }

      double IOrderItem.Amplitude
      {
        get
        {
          if (_orderInfo!=null)
          {
            return _orderInfo.Amplitude;
          }
          return Double.NaN;
        }
      }

      double IOrderItem.Frequency
      {
        get
        {
          if (_orderInfo!=null)
          {
            return _orderInfo.Frequency;
          }
          return double.NaN;
        }
      }

      IHarmonicsTraceDataViewModel IOrderItem.Owner
      {
        get
        {
          return _owner;
        }
      }

      int IOrderItem.Order
      {
        get
        {
          return _order;
        }
      }
    }

    internal class OrdersCollection
      : ConcurrentLinkedObservableCollection<IHarmonicsTraceDataViewModel, IOrderItem>
    {
      private int   _order;
      public OrdersCollection(ReadOnlyObservableCollection<IHarmonicsTraceDataViewModel> collection, int order)
      {
        _order = order;
        Attach(collection);
        // Lets WPF bindings see changes made on other threads, using the base class's SyncRoot as
        // the lock.
        BindingOperations.EnableCollectionSynchronization(this, SyncRoot);
      }

      protected override IOrderItem CreateLinkedItem(IHarmonicsTraceDataViewModel item)
      {
        // Each trace added to the attached collection gets an item for this series' order.
        return new OrderItem(item, _order); 
      }
    }
    #endregion

    private OrdersCollection                _collection;
    private ReadOnlyObservableCollection<IOrderItem> _reaonlyCollection;
    private ReadOnlyObservableCollection<IHarmonicsTraceDataViewModel> _data;


    public OrderSeries(int order, ReadOnlyObservableCollection<IHarmonicsTraceDataViewModel> data)
    {
      Order = order;
      _data = data;
  
    }

      protected override void DisposeInternal(bool disposing)
    {
      if (disposing)
      {
        ((IDisposable)_collection)?.Dispose();
      }
      base.DisposeInternal(disposing);
    }

    public int Order { get;private set; }


    /// <summary>
    /// The linked collection and its read-only wrapper are built together on first read and reused
    /// afterwards, so every caller sees the same instance.
    /// </summary>
    private ReadOnlyObservableCollection<IOrderItem> Elements
    {
      get
      {
        if (_collection == null)
        {
          _collection = new OrdersCollection(_data, Order);
          _reaonlyCollection = new ReadOnlyObservableCollection<IOrderItem>(_collection);
        }
        return _reaonlyCollection;
      }
    }

    ReadOnlyObservableCollection<IOrderItem> IOrderSeries.Elements
    {
      get
      {
        return Elements;
      }
    }
  }
}
