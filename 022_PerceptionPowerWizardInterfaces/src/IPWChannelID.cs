namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// This interface is a handle that allows to find and re-construct the corresponding channel in Power Wizard's configuration setup, though the actual type is private to the implementing plugin.
    /// </summary>
    public interface IPWChannelID
    {
        /// <summary>
        /// Gets/sets a handle that allows to find and re-construct the corresponding channel in Power Wizard's configuration setup, though the actual type is private to the implementing plugin.
        /// <para>This serialization of a unique identifier makes it possible to re-hook any analytic measurement point to a channel of the same configuration setup - probably in a different setup object. Store
        /// this contents as appropriate for your application.</para>
        /// </summary>
        string Identifier { get; }
    }
}
