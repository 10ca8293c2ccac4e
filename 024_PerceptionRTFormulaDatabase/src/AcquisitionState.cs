namespace Perception.RTFormulaDatabase
{
    /// <summary>
    /// Defines different states of data acquisition
    /// </summary>
    public enum AcquisitionState 
    {
        /// <summary>
        /// Not initialized - startup or file database
        /// </summary>
        Uninitialized,
        /// <summary>
        /// Idle - no acquisition outputs present
        /// </summary>
        Idle,  
        /// <summary>
        /// Not idle - acquisition outputs present
        /// </summary>
        NotIdle,
    }

    /// <summary>
    /// Delegate called when Acquisition State is changed.
    /// </summary>
    /// <param name="newState">The new state.</param>
    public delegate void AcquisitionStateChangedDelegate(AcquisitionState newState);

    /// <summary>
    /// An interface allowing to query and register to changes of the current acquisition state.
    /// </summary>
    public interface IAcquisitionState
    {
        /// <summary>
        /// Read this to learn the state at the moment of subscribing, because the event reports
        /// only later changes.
        /// </summary>
        AcquisitionState CurrentState { get; }
        /// <summary>
        /// Handlers receive only the new state, so keep the old state yourself if transitions
        /// matter.
        /// </summary>
        event AcquisitionStateChangedDelegate AcquisitionStateChanged;
    } 
}
