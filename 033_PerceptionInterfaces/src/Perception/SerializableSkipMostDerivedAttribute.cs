namespace Perception
{
    using System;

    /// <summary>
    /// Marks a class whose serialized form is written as its base class's.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class SerializableSkipMostDerivedAttribute : Attribute
    {
    }
}
