namespace Perception.FormulaDatabase.StandardFunctions.Cycle
{
    /// <summary>
    /// Post-processing cycle functions that have no real-time counterpart.
    /// </summary>
    public static class FunctionInfos
    {
        /// <summary>
        /// The average of a speed or torque signal over each cycle.
        /// </summary>
        public static class CycleTCAverageFunctionInfo
        {
            public static string Name
            {
                get { return "CycleTCAverage"; }
            }
        }
    }
}
