namespace Perception.Components
{
    /// <summary>
    /// The meter component as PersistencyHelperFunctions (its only user) sees it: the meter's control object, which
    /// saves and loads its setup through IPersistStreamInit.
    /// </summary>
    public class Meter
    {
        public object ComInterface { get; set; }
    }
}
