namespace Perception.EngineCommon.CustomEventArgs
{
    /// <summary>
    /// How a step of connecting the hardware went.
    /// </summary>
    public enum ActionResult
    {
        Success,
        Warning,
        Fail
    }
}
