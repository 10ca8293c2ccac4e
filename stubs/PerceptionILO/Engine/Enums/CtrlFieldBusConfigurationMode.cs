// Stand-in for the acquisition engine (Perception.ILO): enum of the EtherCAT field-bus configuration of a mainframe.

namespace Perception.ILO.Engine
{
    public enum CtrlFieldBusConfigurationMode
    {
        noEtherCAT,
        EtherCAT
    }
}
