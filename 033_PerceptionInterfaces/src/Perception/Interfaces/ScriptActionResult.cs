namespace Perception.Interfaces
{
    /// <summary>
    /// The result of a script action. A script runs on after Success; after Error or Cancel the
    /// script context asks the user whether to go on; Stop ends the script.
    /// </summary>
    public enum ScriptActionResult
    {
        /// <summary>The action did its work; the script goes on.</summary>
        Success = 0,

        /// <summary>The action failed.</summary>
        Error = 1,

        /// <summary>The action was cancelled or could not start.</summary>
        Cancel = 2,

        /// <summary>The script stops here.</summary>
        Stop = 3,
    }
}
