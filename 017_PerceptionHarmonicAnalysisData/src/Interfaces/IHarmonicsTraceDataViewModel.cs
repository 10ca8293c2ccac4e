/*
 * Read-only, change-notifying results for one trace: DC, THD, fundamental frequency, PWHD and EDC
 * values, a per-order list, display name, color and units, minimum and maximum, and T1 and T2.
 */
namespace Perception.HarmonicAnalysis.Data.Interfaces
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Media;

    public interface IHarmonicsTraceDataViewModel : INotifyPropertyChanged
    {      
        double DC { get; }
        
        double THD { get; }

        double FundamentalFrequency { get; }
        
        double PWHD { get; }
        
        double EDC { get; }
        
        IReadOnlyList<IOrderInfo> Orders { get; }
        
        string Name { get; }
        
        Color Color { get; }
        
        string Units { get; }
        
        double Maximum { get; }
        
        double Minimum { get; }
        
        double T1 { get; }
        
        double T2 { get; }

    }
}
