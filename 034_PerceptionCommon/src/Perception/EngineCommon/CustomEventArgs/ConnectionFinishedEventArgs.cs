/*
 * Carries the id, result and name of one finished connection; the private setters leave the
 * constructor as the only place that sets them.
 */
namespace Perception.EngineCommon.CustomEventArgs
{
    using System;

    public class ConnectionFinishedEventArgs : EventArgs
    {
        public ConnectionFinishedEventArgs(IntPtr id, ActionResult actionResult, string name)
        {
            Id = id;
            ActionResult = actionResult;
            Name = name;
        }

        public IntPtr Id { get; private set; }

        public ActionResult ActionResult { get; private set; }

        public string Name { get; private set; }
    }
}
