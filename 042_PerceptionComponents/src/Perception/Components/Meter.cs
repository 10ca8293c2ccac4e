namespace Perception.Components
{
    /// <summary>
    /// The meter component of a sheet, as its callers (030's PersistencyHelperFunctions) use it: like the
    /// display, it is known by the object of its meter control (ComInterface), which saves and loads the
    /// meter's setup through IPersistStreamInit. Whoever creates the meter hands that object in.
    /// </summary>
    public class Meter
    {
        public object ComInterface { get; set; }
    }
}
