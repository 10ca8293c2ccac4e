/*
 * Writes each step of a hardware connection into an XML log called Connections.xml in the
 * diagnostics folder. Start subscribes the shared instance to the static Connection events, and
 * Stop or Dispose unsubscribes it. Every event, including the skippable progress kind, passes
 * through one lock into the same logger. A list of active connection ids decides when a new log is
 * started. A timestamp kept between entries lets each entry report the time since the previous
 * step.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using Perception.XmlTools;
using Perception.XmlTools.Enumerations;
using Perception.Common;
using Perception.EngineCommon;
using Perception.EngineCommon.CustomEventArgs;
using Perception.Common.Helpers;

namespace Perception
{
	internal class MainframeConnectionHelper : IDisposable
	{
		private static MainframeConnectionHelper s_Instance;

		private XmlTools.Logger m_Logger;

		private readonly object m_objLock = new object();

		/// <summary>
		/// Boxed ids of connections that have reported progress and have not yet finished or
		/// failed. While this list is empty, the next event starts a new log.
		/// </summary>
		private readonly List<object> m_lstIds = new List<object>(5);

		private bool m_bAlreadyDisposed;
		private DateTime m_dateTime = DateTime.Now;
		/// <summary>
		/// Works with m_dateTime to give each entry its delta. It is set back to true only when a
		/// connection finishes, not when one fails.
		/// </summary>
		private bool firstEntry = true;
		private readonly string m_strLogDir;

		private MainframeConnectionHelper()
		{
			this.m_strLogDir = Folders.Diagnostics;
		}

		public static MainframeConnectionHelper Instance
		{
			get
			{
				if (MainframeConnectionHelper.s_Instance == null)
					MainframeConnectionHelper.s_Instance = new MainframeConnectionHelper();

				return MainframeConnectionHelper.s_Instance;
			}
		}

		private void Hook()
		{
			Connection.ConnectionProgress += new EventHandler<ConnectionProgressEventArgs>(Connection_ConnectionProgress);
			Connection.ConnectionProgressSkippable += new EventHandler<ConnectionProgressSkippableEventArgs>(Connection_ConnectionProgressSkippable);
			Connection.ConnectionFinished += new EventHandler<ConnectionFinishedEventArgs>(Connection_ConnectionFinished);
			Connection.ConnectionFailed += new EventHandler<ConnectionFailedEventArgs>(Connection_ConnectionFailed);
		}

		private void Unhook()
		{
			Connection.ConnectionProgress -= new EventHandler<ConnectionProgressEventArgs>(Connection_ConnectionProgress);
			Connection.ConnectionProgressSkippable -= new EventHandler<ConnectionProgressSkippableEventArgs>(Connection_ConnectionProgressSkippable);
			Connection.ConnectionFinished -= new EventHandler<ConnectionFinishedEventArgs>(Connection_ConnectionFinished);
			Connection.ConnectionFailed -= new EventHandler<ConnectionFailedEventArgs>(Connection_ConnectionFailed);
		}

		/// <summary>
		/// Parses both texts with ErrorStringLinkParser and appends the time since the previous
		/// entry. It then maps the result to a log level: Success becomes Status, Fail becomes
		/// Error, and anything else becomes Warning. The first entry after a reset shows a delta of
		/// zero.
		/// </summary>
		private void AddEntry(ActionResult Result, string Action, string ActionLocal, string Category)
		{
			TimeSpan ts = TimeSpan.Zero;
			string act = ErrorStringLinkParser.Parse(Action);
			string alocal = ErrorStringLinkParser.Parse(ActionLocal);
			if(firstEntry)
			{
				//reset timer
				firstEntry = false;
			}
			else
			{
				ts = DateTime.Now - m_dateTime;
			}
			m_dateTime = DateTime.Now;

			// The s\.fff format prints only the seconds component and milliseconds. So 1.25 s
			// appears as " (delta t = 1.250 secs)", and 61.25 s also shows 1.250.
			string timeresults = $" (delta t = {ts:s\\.fff} secs)";

			act = act + timeresults;

			switch(Result)
			{
				case ActionResult.Success:

					this.m_Logger.AddEntry(EntryType.Status, act, alocal, Category);
					break;

				case ActionResult.Fail:

					this.m_Logger.AddEntry(EntryType.Error, act, alocal, Category);
					break;

				default:

					this.m_Logger.AddEntry(EntryType.Warning, act, alocal, Category);
					break;
			}
		}

		/// <summary>
		/// Builds a new logger when none exists or when no connection is being tracked, disposing
		/// the old one first. So a sequence that starts after all earlier ones have ended writes
		/// through a fresh logger to the same path.
		/// </summary>
		private void CreateLog()
		{
			if(this.m_Logger == null || this.m_lstIds.Count == 0)
			{
				LogInfo inf = new LogInfo("Hardware Connections", System.Windows.Forms.Application.ProductName, Application.ProductVersion, DateTime.Now);

				if(this.m_Logger != null)
					this.m_Logger.Dispose();

				this.m_Logger = new XmlTools.Logger(Path.Combine(this.m_strLogDir, "Connections.xml"), inf, null);
			}
		}

		public void Start()
		{
			Hook();
		}

		public void Stop()
		{
			Unhook();
		}

		protected virtual void OnConnectionProgress(ConnectionProgressEventArgs e)
		{
			lock(this.m_objLock)
			{
				CreateLog();

				if(this.m_Logger == null)
					return;

				// IntPtr.Zero is never added, so with no other connection active every such event
				// rebuilds the logger. Duplicates are skipped because Contains compares the boxed
				// values with Equals.
				if(!this.m_lstIds.Contains(e.Id) && e.Id != IntPtr.Zero)
					this.m_lstIds.Add(e.Id);

				this.AddEntry(e.ActionResult, e.Action, e.ActionLocal, e.Name);
			}
		}

		protected virtual void OnConnectionFinished(ConnectionFinishedEventArgs e)
		{
			lock(this.m_objLock)
			{
				CreateLog();

				if(this.m_Logger == null)
					return;

				this.m_lstIds.Remove(e.Id);

				this.AddEntry(e.ActionResult, "Connection finished successfully.", "Connection finished successfully.", e.Name);

				firstEntry = true;
			}
		}

		protected virtual void OnConnectionFailed(ConnectionFailedEventArgs e)
		{
			lock(this.m_objLock)
			{
				CreateLog();

				if(this.m_Logger == null)
					return;

				this.m_lstIds.Remove(e.Id);

				// Failures carry no connection name, so the category is left empty.
				this.AddEntry(e.ActionResult, e.Error, e.ErrorLocal, "");
			}
		}

		void Connection_ConnectionProgress(object sender, ConnectionProgressEventArgs e)
		{
			OnConnectionProgress(e);
		}

		void Connection_ConnectionProgressSkippable(object sender, ConnectionProgressSkippableEventArgs e)
		{
			OnConnectionProgress(e);
		}

		void Connection_ConnectionFinished(object sender, ConnectionFinishedEventArgs e)
		{
			OnConnectionFinished(e);
		}

		void Connection_ConnectionFailed(object sender, ConnectionFailedEventArgs e)
		{
			OnConnectionFailed(e);
		}

		~MainframeConnectionHelper()
		{
			Dispose(false);
		}

		#region IDisposable Members

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// When called with false, as from the finalizer, this only sets the flag. Unhooking and
		/// disposing the logger happen only on an explicit Dispose, and a second call does nothing.
		/// </summary>
		protected virtual void Dispose(bool IsDisposing)
		{
			if(m_bAlreadyDisposed)
				return;

			if(IsDisposing)
			{
				Unhook();

				if(this.m_Logger != null)
					this.m_Logger.Dispose();
			}

			m_bAlreadyDisposed = true;
		}

		#endregion
	}
}
