namespace Perception.Interfaces
{
    /// <summary>
    /// The definer's restrictions of menu items and controls, by restriction ID.
    /// </summary>
    public interface IRestrictionsManager
    {
        /// <summary>
        /// True when any restriction is set.
        /// </summary>
        bool ContainsRestrictions { get; }

        RestrictionsType GetRestriction(int ID);
    }
}
