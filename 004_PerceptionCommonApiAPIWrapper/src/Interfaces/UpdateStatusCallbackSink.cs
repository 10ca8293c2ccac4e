/*
 * Wraps an UpdateStatusCallback in a MarshalByRefObject so remote callers can invoke it by
 * reference during an update.
 */
using System;

namespace Perception.CommonApi.APIWrapper.Interfaces
{
    public class UpdateStatusCallbackSink : MarshalByRefObject
    {
        UpdateStatusCallback m_callback;

        /// <summary>
        /// Returning null gives the sink an infinite remoting lease.
        /// </summary>
        public override Object InitializeLifetimeService()
        {
            // never time-out
            return null;
        }

        public UpdateStatusCallbackSink( UpdateStatusCallback callback )
        {
            this.m_callback = callback;
        }

        public void Callback( int devId, ref QXUpdateStatus pStatus )
        {
            // A null callback makes this a no-op.
            if( m_callback != null )
            {
                m_callback.Invoke( devId, ref pStatus );
            }
        }
    }
}
