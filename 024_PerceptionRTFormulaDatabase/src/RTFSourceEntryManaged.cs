/*
 * Wraps an interop source entry so that callers reach its name, its source and its events through
 * IRTFSourceEntryManaged. The constructor subscribes to the entry's SourceChanged and EntryRenamed
 * events, and the handlers raise them again with this wrapper as the sender. Dispose removes those
 * subscriptions. The Source property builds an RTFSourceManaged wrapper on first read and caches
 * it in m_Source. When the entry reports a source change, the cached wrapper is disposed and
 * rebuilt before SourceChanged is raised, so listeners that read Source inside their handler get
 * the new source. Rename passes the call to the entry and then looks up the renamed entry in the
 * parent collection by the new name.
 */
using System;
using Perception.ILO.Engine;
using Perception.Interfaces.RTFormulas;

namespace Perception.RTFormulaDatabase
{
    //---------------------------------------
    //-- The RTFSourceEntryManaged represents the sourceentry properties independent of the interop com layer
    internal class RTFSourceEntryManaged : IRTFSourceEntryManaged, IDisposable
    {
        /// <summary>
        /// Raised after the cached source wrapper has been rebuilt; the sender is this wrapper, not
        /// the interop entry.
        /// </summary>
        public event Interfaces.RTFormulas.SourceChangedDelegate SourceChanged;
        public event EntryRenamedDelegate EntryRenamed;

        /// <summary>
        /// The wrapped interop entry; it is null after disposal, and every member then returns its
        /// fallback value.
        /// </summary>
        RTFSourceEntry    m_SourceEntry;
        /// <summary>
        /// Wrapper around m_SourceEntry.Source, built on demand; this object owns it and disposes
        /// it.
        /// </summary>
        IRTFSourceManaged m_Source;
        /// <summary>
        /// Collection that holds this entry; Rename uses it to fetch the entry under its new name.
        /// </summary>
        IRTFSourcesManaged m_Parent;

        //-------------------------------------------------------------
        internal RTFSourceEntryManaged(IRTFSourcesManaged parent, RTFSourceEntry sourceEntry)
        {
            m_Parent = parent;
            m_SourceEntry = sourceEntry;
            Hook(m_SourceEntry);
        }


        //-------------------------------------------------------------
        void Hook(RTFSourceEntry sourceEntry)
        {
            // A null entry is accepted so the wrapper can still be built; it then has no events to
            // forward.
            if (sourceEntry == null)
            {
                return;
            }

            sourceEntry.SourceChanged += SourceEntry_SourceChanged;
            sourceEntry.EntryRenamed += SourceEntry_EntryRenamed;
        }

        //-------------------------------------------------------------
        void Unhook(RTFSourceEntry sourceEntry)
        {
            if (sourceEntry == null)
            {
                return;
            }

            sourceEntry.SourceChanged -= SourceEntry_SourceChanged;
            sourceEntry.EntryRenamed -= SourceEntry_EntryRenamed;
        }


        #region IRTFSourceEntryManaged Members

        string IRTFSourceEntryManaged.Name
        {
            get 
            {
                if (m_SourceEntry != null)
                {
                    return m_SourceEntry.Name;
                }

                return string.Empty;
            }
        }

        //-------------------------------------------------------------
        IRTFSourceManaged IRTFSourceEntryManaged.Source
        {
            get 
            {

                // The wrapper is created once and then reused; if the entry has no source, null is
                // returned and the next read tries again.
                if (m_Source == null)
                {
                    RTFSource src = null;

                    if (m_SourceEntry != null)
                    {
                        src = m_SourceEntry.Source;
                    }
                    if (src != null)
                    {
                        m_Source = new RTFSourceManaged(src);
                    }
                }
                return m_Source;
            }
        }

        //-------------------------------------------------------------
        void IRTFSourceEntryManaged.RemoveSource(IRTFSourceManaged source)
        {
            RTFSourceManaged sourceManaged = source as RTFSourceManaged;
            if (m_SourceEntry != null)
            {
                // A source that is not an RTFSourceManaged reaches the entry as null through the
                // null-conditional access.
                m_SourceEntry.RemoveSource(sourceManaged?.ILOObject);
            }

        }

        //-------------------------------------------------------------
        void IRTFSourceEntryManaged.Rename(string newName, out IRTFSourceEntryManaged newEntry)
        {
            newEntry = null;
            RTFSourceEntry entry = null;

            if (m_SourceEntry != null)
            {
                // The entry returned through the ref parameter is not used; the result comes from
                // the parent lookup below.
                m_SourceEntry.Rename(newName, ref entry);
            }

            if (m_Parent != null)
            {
                // newEntry is whatever the parent's indexer returns for newName; it stays null
                // when there is no parent.
                newEntry = m_Parent[newName];
            }
        }

        #endregion



        #region IDisposable Members
        //-------------------------------------------------------------
        bool disposedValue = false;
        /// <summary>
        /// Only the disposing path releases anything. It unhooks from the entry, drops it, and
        /// disposes the cached source wrapper, which in turn unhooks from its interop source. The
        /// flag makes later calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    Unhook(m_SourceEntry);
                    m_SourceEntry = null;

                    DisposeItem(m_Source as IDisposable);
                    m_Source = null;
                }

                disposedValue = true;
            }
        }

        //-------------------------------------------------------------
        void DisposeItem(IDisposable disposable)
        {
            if (disposable == null)
            {
                return;
            }
            disposable.Dispose();
        }

        //-------------------------------------------------------------
        void IDisposable.Dispose()
        {
            // Do not change this code.  Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }

        #endregion
        //-------------------------------------------------------------
        void SourceEntry_EntryRenamed(object sender, string newName)
        {
            if (EntryRenamed != null)
            {
                EntryRenamed(this, newName);
            }
        }

        //-------------------------------------------------------------
        void SourceEntry_SourceChanged(object sender)
        {
            // The old wrapper is disposed first so that it stops forwarding PrimaryColorChanged
            // from the previous source. Clearing m_Source forces the Source getter to build a new
            // wrapper from the entry's current source.
            DisposeItem(m_Source as IDisposable);
            m_Source = null;
            m_Source = ((IRTFSourceEntryManaged)this).Source;
            if (SourceChanged != null)
            {
                SourceChanged(this);
            }
        }
    }
}
