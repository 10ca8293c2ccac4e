/*
 * Routes the managed DiagnosticsLogger callbacks into the native percLib32 logging and assertion
 * functions. The constructor registers the instance and Dispose unregisters it, so native
 * reporting is active only between the two calls.
 */
using Perception.Core.Diagnostics;
using Perception.Win32;
using System;

namespace Perception.Helpers
{
    internal class ErrorCallbackHelper : IDiagnosticsCallback, IDisposable
    {
        public ErrorCallbackHelper()
        {
            DiagnosticsLogger.Register(this);
        }

        void IDiagnosticsCallback.Assert(string message)
        {
            // The condition is passed as false, so the native assert always fires for the given
            // message.
            percLib32.PERC_ASSERT_ERROR(false, message, 5);
        }

        void IDiagnosticsCallback.AssertWarning(string message)
        {
            percLib32.PERC_ASSERT_WARNING(false, message);
        }

        void IDiagnosticsCallback.LogInfo(string message)
        {
            percLib32.PERC_LOG(message, percLib32.PercLogCategory.Information);
        }

        void IDiagnosticsCallback.LogWarning(string message)
        {
            percLib32.PERC_LOG(message, percLib32.PercLogCategory.PERC_CATEGORY_WARNING);
        }

        void IDiagnosticsCallback.ReportException(Exception ex)
        {
            percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
        }

        #region IDisposable Support
        /// <summary>
        /// Guards against unregistering twice.
        /// </summary>
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    DiagnosticsLogger.Unregister(this);
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// Unregistering happens only through an explicit call via IDisposable; no finalizer does
        /// it.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
