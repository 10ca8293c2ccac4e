namespace Perception.EngineCommon.CustomEventArgs
{
    using System;

    /// <summary>
    /// A step of a connection: the connection's id (IntPtr.Zero when it belongs to none), how it went,
    /// what was done (invariant and in the user's language) and by whom (Name).
    /// </summary>
    public class ConnectionProgressEventArgs : EventArgs
    {
        public ConnectionProgressEventArgs(IntPtr id, ActionResult actionResult, string action, string actionLocal, string name)
        {
            Id = id;
            ActionResult = actionResult;
            Action = action;
            ActionLocal = actionLocal;
            Name = name;
        }

        public IntPtr Id { get; private set; }

        public ActionResult ActionResult { get; private set; }

        public string Action { get; private set; }

        public string ActionLocal { get; private set; }

        public string Name { get; private set; }
    }
}
