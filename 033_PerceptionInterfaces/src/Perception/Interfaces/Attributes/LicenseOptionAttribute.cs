namespace Perception.Interfaces.Attributes
{
    using System;

    /// <summary>
    /// The licence option a plug-in type (a script action) needs.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly, AllowMultiple = true)]
    public class LicenseOptionAttribute : Attribute
    {
        /// <summary>
        /// Licence options by their bit in the licence.
        /// </summary>
        public enum LicenseOption
        {
            LR = 0x001000,
        }

        public LicenseOptionAttribute(LicenseOption requiredOption)
        {
            RequiredOption = requiredOption;
        }

        public LicenseOption RequiredOption { get; private set; }
    }
}
