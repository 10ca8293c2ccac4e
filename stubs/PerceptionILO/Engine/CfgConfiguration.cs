// Stand-in for the acquisition engine (Perception.ILO): the acquisition system's configuration: the available
// mainframes (it is their collection) and the wake-on-LAN memory of mainframe addresses.
namespace Perception.ILO.Engine
{
    public class CfgConfiguration : CfgMainFrames
    {
        internal CfgConfiguration(CtrlAcquisitionSystem system) : base(system)
        {
        }

        /// <summary>The configured mainframes, by name or 1-based index.</summary>
        public CfgMainFrames CfgMainFrames => this;

        /// <summary>Days that wake-on-LAN addresses of mainframes are remembered.</summary>
        public int Retention { get; set; } = 15;

        /// <summary>Forgets the remembered wake-on-LAN addresses; the simulated mainframes have none to forget.</summary>
        public void ClearWOL()
        {
        }
    }
}
