using System;

namespace Perception.FormulaDatabase.Functions
{
    /// <summary>
    /// Marks a function (or a function plug-in assembly) that needs licence options: it is offered
    /// only when the security key allows all of RequiredOption.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly, AllowMultiple = false)]
    public sealed class FunctionLicenseAttribute : Attribute
    {
        [Flags]
        public enum FunctionLicenseOption
        {
            GLOBALSTANDARDENGLISH = 0x02000000,
            GERMAN = 0x04000000,
            ASIAN = 0x08000000,
            EnginePackage_Standard = 0x10000000,
            RTFormulaDB_Standard = 0x20000000,
            RTFormulaDB_Professional = 0x40000000
        }

        public FunctionLicenseAttribute(FunctionLicenseOption requiredOption)
        {
            RequiredOption = requiredOption;
        }

        public FunctionLicenseOption RequiredOption { get; private set; }
    }
}
