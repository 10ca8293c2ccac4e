namespace Perception.Processing
{
    /// <summary>
    /// State of the automated processing, as the automation status panel shows it.
    /// </summary>
    public enum AutomationProcessState
    {
        /// <summary>Automated processing is switched off.</summary>
        OFF,
        /// <summary>Switched on, waiting for its start moment.</summary>
        WAITING,
        /// <summary>The actions are running.</summary>
        BUSY,
        /// <summary>The last run had an action that failed.</summary>
        ERROR
    }
}
