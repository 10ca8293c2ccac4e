using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// Observable collection that allows to add, remove and synchronize ranges of items with a single notification
  /// </summary>
  public class RangeObservableCollection<T> : ObservableCollection<T>
  {
    /// <summary>
    /// Nesting depth of suppression. While above zero, notifications are swallowed and only
    /// remembered through the flag.
    /// </summary>
    private int _suppressNotificationCount;
    private bool _notificationSupressed;
    /// <summary>
    /// Snapshot taken when the outermost suspension starts; ResumeNotifications compares against
    /// it.
    /// </summary>
    private IList _oldItems;

    public RangeObservableCollection()
    {
    }

    public RangeObservableCollection(List<T> list) : base(list)
    {
    }

    public RangeObservableCollection(IEnumerable<T> collection) : base(collection)
    {
    }

    /// <summary>
    /// A swallowed event only sets the flag, so the single summary notification is decided later.
    /// </summary>
    protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
    {
      if (_suppressNotificationCount == 0)
      {
        _notificationSupressed = false;
        base.OnCollectionChanged(e);
      }
      else
        _notificationSupressed = true;
    }

    /// <summary>
    /// Adds all items and sends a single notification
    /// </summary>
    public void AddRange(IEnumerable<T> list)
    {
      if (list == null)
        return;

      // Raising the count first turns each Add event into a suppressed one; only the summary below
      // is sent.
      _suppressNotificationCount++;
      lock (SyncRoot)
      {
        foreach (T item in list)
          Add(item);
      }
      _suppressNotificationCount--;

      // The argument is enumerated a second time here, so it should yield the same items both
      // times.
      OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new List<T>(list)));
    }

    /// <summary>
    /// Removes all items and sends a single notification
    /// </summary>
    public void RemoveRange(IEnumerable<T> list)
    {
      if (list == null)
        return;

      _suppressNotificationCount++;
      lock (SyncRoot)
      {
        foreach (T item in list)
          Remove(item);
      }
      _suppressNotificationCount--;

      // Items not found in the collection are still listed in this Remove notification.
      OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, new List<T>(list)));
    }

    /// <summary>
    /// Replaces the contents with the given items if they differ and sends a single reset notification
    /// </summary>
    public void SyncRange(IEnumerable<T> list)
    {
      if (list == null)
        return;

      // Skipping equal contents avoids a needless Reset that would make listeners rebuild their
      // views.
      if (!CheckSyncRange(list))
        return;

      // Suppression covers both the clear and the nested AddRange, so listeners see only the Reset
      // below.
      _suppressNotificationCount++;
      ClearItems();
      AddRange(list);
      _suppressNotificationCount--;

      OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }

    /// <summary>
    /// Indicates whether the given items differ from the contents of the collection
    /// </summary>
    public bool CheckSyncRange(IEnumerable<T> list)
    {
      if (list == null)
        return false;

      lock (SyncRoot)
      {
        // Membership only. Order and duplicate counts are ignored, so {a, a, b} and {b, a} count
        // as equal.
        return list.Any(item => !Contains(item)) || this.Any(item => !list.Contains(item));
      }
    }

    protected override void ClearItems()
    {
      lock (SyncRoot)
      {
        base.ClearItems();
      }
    }

    /// <summary>
    /// Suspends change notifications until ResumeNotifications is called
    /// </summary>
    public void SuspendNotifications()
    {
      _suppressNotificationCount++;
      // Only the outermost call snapshots the items; nested calls keep the first snapshot.
      if (_suppressNotificationCount == 1)
        _oldItems = new List<T>(Items);
    }

    /// <summary>
    /// Resumes change notifications and sends a single notification for all suppressed changes
    /// </summary>
    public void ResumeNotifications()
    {
      _suppressNotificationCount--;
      // Nothing is sent until the outermost resume, nor if no change happened while suspended.
      if (_suppressNotificationCount > 0 || !_notificationSupressed)
        return;

      List<T> added = new List<T>();
      foreach (T item in Items)
      {
        // With no snapshot this comparison is null, not false, so no item is reported as added.
        if (_oldItems?.Contains(item) == false)
          added.Add(item);
      }

      List<T> removed = new List<T>();
      if (_oldItems != null)
      {
        foreach (T item in _oldItems)
        {
          if (!Items.Contains(item))
            removed.Add(item);
        }
      }

      NotifyCollectionChangedEventArgs args;
      // Pure additions give Add and pure removals give Remove. Mixed changes, or changes with no
      // net difference, give Replace with the full new list and the snapshot.
      if (added.Count > 0 && removed.Count == 0)
        args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, added);
      else if (removed.Count > 0 && added.Count == 0)
        args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removed);
      else
        args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, new List<T>(Items), _oldItems);

      // State is reset before raising, so a handler that suspends again starts from a clean
      // snapshot.
      _notificationSupressed = false;
      _oldItems = null;
      OnCollectionChanged(args);
    }

    private object SyncRoot
    {
      get { return ((ICollection)this).SyncRoot; }
    }

    /// <summary>
    /// Gets a read-only copy of the items
    /// </summary>
    public ReadOnlyCollection<T> ReadOnlyCollection
    {
      get
      {
        lock (SyncRoot)
        {
          // Copies under the lock, so callers can enumerate without racing later changes.
          return new ReadOnlyCollection<T>(new List<T>(Items));
        }
      }
    }
  }
}
