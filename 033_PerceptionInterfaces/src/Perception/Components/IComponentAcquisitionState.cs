namespace Perception.Components
{
    /// <summary>
    /// A component told of the acquisition state: the number of groups in each state.
    /// </summary>
    public interface IComponentAcquisitionState
    {
        void SetAcquisitionState(int Running, int OneShot, int Stopping, int Paused, int Idle);
    }
}
