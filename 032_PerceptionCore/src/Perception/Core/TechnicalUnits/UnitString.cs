namespace Perception.Core.TechnicalUnits
{
    /// <summary>
    /// A unit text and the engineering prefixes it may be shown with.
    /// </summary>
    public class UnitString
    {
        public UnitString(string units, AllowEngineeringUnits engineeringAllowedFlag)
        {
            Units = units;
            EngineeringAllowedFlag = engineeringAllowedFlag;
        }

        public string Units { get; }

        public AllowEngineeringUnits EngineeringAllowedFlag { get; }

        public override string ToString()
        {
            return Units;
        }
    }
}
