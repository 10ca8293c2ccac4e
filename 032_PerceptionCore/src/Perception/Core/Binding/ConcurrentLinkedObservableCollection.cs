namespace Perception.Core.Binding
{
    using System;
    using System.Collections;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;

    /// <summary>
    /// An observable collection of TTarget items that mirrors a collection of TSource items, which
    /// may change on any thread: Attach the source, and each source item gets a linked item made
    /// by CreateLinkedItem at the same index. Every change is made under SyncRoot, which readers
    /// (and view bindings) lock as well. Linked items that leave the collection are disposed.
    /// </summary>
    public abstract class ConcurrentLinkedObservableCollection<TSource, TTarget> : ObservableCollection<TTarget>, IDisposable
    {
        private readonly object m_syncRoot = new object();
        private INotifyCollectionChanged m_source;
        private bool m_disposed;

        /// <summary>
        /// The lock of every change of this collection.
        /// </summary>
        public object SyncRoot
        {
            get { return m_syncRoot; }
        }

        /// <summary>
        /// Follows the given source from now on (it must also be an IEnumerable of TSource); the
        /// items of an earlier source are dropped. A null source leaves the collection empty.
        /// </summary>
        protected void Attach(INotifyCollectionChanged source)
        {
            lock (m_syncRoot)
            {
                Detach();
                m_source = source;
                if (m_source != null)
                {
                    m_source.CollectionChanged += OnSourceCollectionChanged;
                    Fill();
                }
            }
        }

        protected abstract TTarget CreateLinkedItem(TSource item);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposing || m_disposed)
            {
                return;
            }
            m_disposed = true;
            lock (m_syncRoot)
            {
                Detach();
            }
        }

        protected override void RemoveItem(int index)
        {
            TTarget item = this[index];
            base.RemoveItem(index);
            (item as IDisposable)?.Dispose();
        }

        protected override void SetItem(int index, TTarget item)
        {
            TTarget old = this[index];
            base.SetItem(index, item);
            (old as IDisposable)?.Dispose();
        }

        private void Detach()
        {
            if (m_source != null)
            {
                m_source.CollectionChanged -= OnSourceCollectionChanged;
                m_source = null;
            }
            while (Count > 0)
            {
                RemoveAt(Count - 1);
            }
        }

        private void Fill()
        {
            IEnumerable items = m_source as IEnumerable;
            if (items == null)
            {
                return;
            }
            foreach (TSource item in items)
            {
                Add(CreateLinkedItem(item));
            }
        }

        private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            lock (m_syncRoot)
            {
                if (m_disposed || sender != m_source)
                {
                    return;
                }
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        for (int i = 0; i < e.NewItems.Count; i++)
                        {
                            Insert(e.NewStartingIndex + i, CreateLinkedItem((TSource)e.NewItems[i]));
                        }
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        for (int i = 0; i < e.OldItems.Count; i++)
                        {
                            RemoveAt(e.OldStartingIndex);
                        }
                        break;
                    case NotifyCollectionChangedAction.Replace:
                        for (int i = 0; i < e.NewItems.Count; i++)
                        {
                            this[e.NewStartingIndex + i] = CreateLinkedItem((TSource)e.NewItems[i]);
                        }
                        break;
                    case NotifyCollectionChangedAction.Move:
                        Move(e.OldStartingIndex, e.NewStartingIndex);
                        break;
                    default:
                        while (Count > 0)
                        {
                            RemoveAt(Count - 1);
                        }
                        Fill();
                        break;
                }
            }
        }
    }
}
