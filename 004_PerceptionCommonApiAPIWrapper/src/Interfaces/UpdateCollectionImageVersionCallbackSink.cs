/*
 * Wraps an UpdateCollectionImageVersionCallback in a MarshalByRefObject so remote callers can
 * invoke it by reference.
 */
using System;

namespace Perception.CommonApi.APIWrapper.Interfaces
{
    public class UpdateCollectionImageVersionCallbackSink : MarshalByRefObject
    {
        UpdateCollectionImageVersionCallback m_callback;

        /// <summary>
        /// Returning null gives the sink an infinite remoting lease, so it is not collected
        /// mid-update.
        /// </summary>
        public override Object InitializeLifetimeService()
        {
            // never time-out
            return null;
        }


        public UpdateCollectionImageVersionCallbackSink(UpdateCollectionImageVersionCallback callback)
        {
            this.m_callback = callback;
        }

        public void Callback(int devId, ref QXUpdateVersion pVersion)
        {
            // A null callback makes this a no-op.
            if (m_callback != null)
            {
                m_callback.Invoke(devId, ref pVersion);
            }
        }
    }
}
