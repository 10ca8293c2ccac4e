namespace Perception.CommonApi.APIWrapper.Interfaces.Enums
{
    /// <summary>
    /// Engineering unit of a channel's values
    /// </summary>
    public enum EngineeringUnit
    {
        UserDefined = 0
    }
}
