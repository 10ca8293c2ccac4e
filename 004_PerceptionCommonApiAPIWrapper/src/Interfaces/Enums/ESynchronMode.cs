namespace Perception.CommonApi.APIWrapper.Interfaces.Enums
{
    /// <summary>
    /// Device SynchronMode
    /// </summary>
    public enum ESynchronMode
    {
        /// <summary>
        /// equidistant synchronmode
        /// </summary>
        Equidistant = 0,
        /// <summary>
        /// non equidistant synchronmode
        /// </summary>
        NonEquidistant = 1
    }
}
