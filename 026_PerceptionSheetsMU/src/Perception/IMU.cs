using Perception.Sheets.MU;

namespace Perception
{
    /// <summary>
    /// The MU Estimation sheet as a script or another program reaches it: load test data into a
    /// page, calculate and read the power and efficiency results.
    /// </summary>
    public interface IMU
    {
        bool DoCalculations(PageSelect pageSelect);

        bool GetPowerResults(PageSelect pageSelect, out double P, out double PRange, out double u, out double w);

        bool LoadTestData(PageSelect pageSelect, string testData);

        bool GetEfficiencyResults(EfficiencyType efficiencyType, out double P1, out double P2, out double efficiency, out double u, out double w);
    }
}
