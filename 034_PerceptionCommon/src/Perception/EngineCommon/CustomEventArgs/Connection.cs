/*
 * Relays hardware connection progress through four static events. Connecting code calls a Fire
 * method, which calls whatever handlers are subscribed at that moment, synchronously on the
 * caller's thread. Because the events are static, subscribers stay referenced until they
 * unsubscribe.
 */
namespace Perception.EngineCommon.CustomEventArgs
{
    using System;

    /// <summary>
    /// The progress of connecting the hardware, for whoever shows or logs it (the connection log, the
    /// workbench's load progress). The code that connects reports through the Fire methods.
    /// </summary>
    public static class Connection
    {
        public static event EventHandler<ConnectionProgressEventArgs> ConnectionProgress;

        public static event EventHandler<ConnectionProgressSkippableEventArgs> ConnectionProgressSkippable;

        public static event EventHandler<ConnectionFinishedEventArgs> ConnectionFinished;

        public static event EventHandler<ConnectionFailedEventArgs> ConnectionFailed;

        public static void FireConnectionProgress(object sender, ConnectionProgressEventArgs e)
        {
            // Each Fire method first copies the delegate to a local, so a handler removed on
            // another thread between the null check and the call cannot make it null. With no
            // subscribers the call does nothing. An exception from a handler reaches the reporting
            // code and skips later handlers.
            EventHandler<ConnectionProgressEventArgs> handler = ConnectionProgress;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        public static void FireConnectionProgressSkippable(object sender, ConnectionProgressSkippableEventArgs e)
        {
            EventHandler<ConnectionProgressSkippableEventArgs> handler = ConnectionProgressSkippable;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        public static void FireConnectionFinished(object sender, ConnectionFinishedEventArgs e)
        {
            EventHandler<ConnectionFinishedEventArgs> handler = ConnectionFinished;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        public static void FireConnectionFailed(object sender, ConnectionFailedEventArgs e)
        {
            EventHandler<ConnectionFailedEventArgs> handler = ConnectionFailed;
            if (handler != null)
            {
                handler(sender, e);
            }
        }
    }
}
