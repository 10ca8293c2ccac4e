namespace Perception
{
    using System.Collections.ObjectModel;

    /// <summary>
    /// A list of named items (sheets, components, workbooks) with unique names.
    /// </summary>
    public interface IManager<T> : IEventList<T>
    {
        /// <summary>
        /// The item of that name, or null.
        /// </summary>
        T this[string Name] { get; }

        bool IsUniqueName(string Name);

        /// <summary>
        /// A name that starts with prefix and that no item has.
        /// </summary>
        string CreateUniqueName(string prefix);

    /// <summary>
    /// A name made of prefix, a number where needed, and postFix, that no item has.
    /// </summary>
    string CreateUniqueName(string prefix, string postFix);

        ReadOnlyCollection<E> GetAllOfType<E>() where E : T;
    }
}
