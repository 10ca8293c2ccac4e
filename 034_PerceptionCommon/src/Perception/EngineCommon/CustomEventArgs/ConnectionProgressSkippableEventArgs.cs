namespace Perception.EngineCommon.CustomEventArgs
{
    using System;

    /// <summary>
    /// A step of a connection with its progress (percent) that the user may skip when SkipPossible.
    /// </summary>
    public class ConnectionProgressSkippableEventArgs : ConnectionProgressEventArgs
    {
        public ConnectionProgressSkippableEventArgs(IntPtr id, ActionResult actionResult, string action, string actionLocal, string name, int progress, bool skipPossible)
            : base(id, actionResult, action, actionLocal, name)
        {
            Progress = progress;
            SkipPossible = skipPossible;
        }

        public int Progress { get; private set; }

        public bool SkipPossible { get; private set; }
    }
}
