/*
 * Wraps an RTFSources collection in its managed interface, creating one RTFSourceEntryManaged per
 * source name on first lookup and caching it by name. Most other calls are forwarded to the
 * wrapped collection, and return null, false, 0 or -1 when there is none. The wrapped collection's
 * EntriesAdded event is re-raised with this object as sender until Dispose unhooks it. Dispose
 * then disposes and clears the cached entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Perception.Interfaces.RTFormulas;
using Perception.ILO.Engine;

namespace Perception.RTFormulaDatabase
{
	internal class RTFSourcesManaged : IRTFSourcesManaged, IEnumerable, IDisposable
	{
		/// <summary>
		/// Cache of entry wrappers keyed by name, filled by the indexer. Enumeration walks only
		/// these cached wrappers, so it can return fewer items than Count, which comes from the
		/// wrapped collection.
		/// </summary>
		private Dictionary<string, IRTFSourceEntryManaged> m_dicSourceEntries = new Dictionary<string, IRTFSourceEntryManaged>();
		private RTFSources m_Sources;

		#region Constructor / Destructor	// ---------------------------------------

		internal RTFSourcesManaged(RTFSources sources)
		{
			m_Sources = sources;

			// Subscribing here gives the wrapped collection a reference to this object until
			// Dispose calls Unhook.
			Hook(m_Sources);
		}

		private void Hook(RTFSources sources)
		{
			if (sources == null)
				return;

			sources.EntriesAdded += Sources_EntriesAdded;
		}

		private void Unhook(RTFSources sources)
		{
			if (sources == null)
				return;

			sources.EntriesAdded -= Sources_EntriesAdded;
		}

		#endregion

		#region Methods						// ---------------------------------------

		/// <summary>
		/// Dictionary.Add throws if the name is already cached; the indexer avoids this by checking
		/// ContainsKey first.
		/// </summary>
		internal void Add(string sourceEntryName, IRTFSourceEntryManaged sourceEntry)
		{
			m_dicSourceEntries.Add(sourceEntryName, sourceEntry);
		}

		#endregion

		#region Events						// ---------------------------------------

		#region IRTFSourcesManaged

		public event EntriesAddedDelegate EntriesAdded;

		#endregion

		#endregion

		#region Properties					// ---------------------------------------

		#region IRTFSourcesManaged

		/// <summary>
		/// Only string keys are looked up; any other key, including an integer index, returns null.
		/// A cached wrapper is returned as it is. Otherwise the name is resolved in the wrapped
		/// collection and, if found, a new wrapper is cached, so later lookups with the same name
		/// return the same instance. A name unknown to both yields null and is not cached.
		/// </summary>
		IRTFSourceEntryManaged IRTFSourcesManaged.this[object NameOrIndex]
		{
			get
			{
				if (NameOrIndex == null)
					return null;

				if (NameOrIndex is string)
				{
					if (m_dicSourceEntries.ContainsKey((string)NameOrIndex))
						return m_dicSourceEntries[(string)NameOrIndex];

					if (m_Sources != null)
					{
						var se = m_Sources[NameOrIndex];

						if (se != null)
						{
							IRTFSourceEntryManaged sem = new RTFSourceEntryManaged(this, se);

							Add((string)NameOrIndex, sem);

							return sem;
						}
					}
				}

				return null;
			}
		}

		int IRTFSourcesManaged.Count
		{
			get
			{
				if (m_Sources != null)
					return m_Sources.Count;
				else
					return 0;
			}
		}

		#endregion

		#endregion

		#region IRTFSourcesManaged implementation

		void IRTFSourcesManaged.BeginDeferUpdates()
		{
			if (m_Sources != null)
				m_Sources.BeginDeferUpdates();
		}

		void IRTFSourcesManaged.EndDeferUpdates()
		{
			if (m_Sources != null)
				m_Sources.EndDeferUpdates();
		}

		bool IRTFSourcesManaged.EntryExists(string entryName)
		{
			if (m_Sources != null)
				return m_Sources.EntryExists(entryName);

			return false;
		}

		/// <summary>
		/// -1 is returned when there is no wrapped collection to produce an identifier.
		/// </summary>
		int IRTFSourcesManaged.GenerateID()
		{
			if (m_Sources != null)
				return m_Sources.GenerateID();

			return -1;
		}

		#endregion

		#region IEnumerable Interface

		IEnumerator IEnumerable.GetEnumerator()
		{
			return m_dicSourceEntries.Values.GetEnumerator();
		}

		#endregion

		#region Methods						// ---------------------------------------

		void IRTFSourcesManaged.GetNames(string specifier, RTFSourceType sourceType, out List<string> names)
		{
			names = null;

			if (m_Sources != null)
				m_Sources.GetNames(specifier, sourceType, out names);
		}

		void IRTFSourcesManaged.GetNamesAndTypes(string specifier, RTFSourceType sourceType, out List<string> names,
			out List<RTFSourceType> types)
		{
			// Both out lists start as null, so a caller sees null lists when there is no wrapped
			// collection; otherwise they are passed by ref to the wrapped call.
			names = null;
			types = null;

			if (m_Sources != null)
				m_Sources.GetNamesAndTypes(specifier, sourceType, ref names, ref types);
		}

		void IRTFSourcesManaged.GetSource(object nameOrIndex, out IRTFSourceManaged source)
		{
			// Goes through the caching indexer, so fetching a source also caches its entry
			// wrapper.
			IRTFSourceEntryManaged entry = ((IRTFSourcesManaged)this)[nameOrIndex];

			source = entry != null ? entry.Source : null;
		}

		void IRTFSourcesManaged.MakeValidName(ref string name, RTFSourcesValidateName flags)
		{
			if (m_Sources != null)
				m_Sources.MakeValidName(ref name, flags);
		}
		#endregion

		#region IDisposable Support				// ---------------------------------------

		private bool disposedValue = false;

		/// <summary>
		/// Unhooking comes first, so no EntriesAdded arrives while the cache is being torn down.
		/// Entries that do not implement IDisposable are skipped by DisposeItem. disposedValue
		/// makes later calls do nothing, and a call with disposing false only sets that flag.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				if (disposing)
				{
					if (m_Sources != null)
					{
						Unhook(m_Sources);
						m_Sources = null;
					}

					foreach (var i in m_dicSourceEntries)
						DisposeItem(i.Value as IDisposable);

					m_dicSourceEntries.Clear();

				}

				disposedValue = true;
			}
		}

		private void DisposeItem(IDisposable disposable)
		{
			if (disposable != null)
				disposable.Dispose();
		}

		void IDisposable.Dispose()
		{
			Dispose(true);
		}

		#endregion

		#region Events / Event Handlers		// ---------------------------------------

		/// <summary>
		/// Re-raises the event with this wrapper as sender and passes the entry name list through
		/// unchanged.
		/// </summary>
		private void Sources_EntriesAdded(object sender, List<string> entries)
		{
			if (EntriesAdded != null)
				EntriesAdded(this, entries);
		}
		#endregion
	}
}
