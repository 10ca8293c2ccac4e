namespace Perception.EngineCommon.CustomEventArgs
{
    using System;

    /// <summary>
    /// A connection that failed: its id and the error (invariant and in the user's language).
    /// </summary>
    public class ConnectionFailedEventArgs : EventArgs
    {
        public ConnectionFailedEventArgs(IntPtr id, string error, string errorLocal)
        {
            Id = id;
            Error = error;
            ErrorLocal = errorLocal;
        }

        public IntPtr Id { get; private set; }

        public ActionResult ActionResult
        {
            get { return ActionResult.Fail; }
        }

        public string Error { get; private set; }

        public string ErrorLocal { get; private set; }
    }
}
