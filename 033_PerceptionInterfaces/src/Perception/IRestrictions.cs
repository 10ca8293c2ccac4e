namespace Perception
{
    /// <summary>
    /// An object whose restrictions can be set.
    /// </summary>
    public interface IRestrictions
    {
        RestrictionsType Restrictions { get; set; }
    }
}
