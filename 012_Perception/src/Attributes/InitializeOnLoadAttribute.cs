using System;

namespace Perception.Core.Attributes
{
    /// <summary>
    /// Names a type of the assembly that carries this attribute whose class constructor runs as
    /// soon as the program sees the assembly loaded (StartupCode.AssemblyInitializer).
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class InitializeOnLoadAttribute : Attribute
    {
        public InitializeOnLoadAttribute(Type type)
        {
            Type = type;
        }

        /// <summary>
        /// The type whose class constructor runs.
        /// </summary>
        public Type Type { get; private set; }
    }
}
