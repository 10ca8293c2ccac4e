// Stand-in for the acquisition engine (Perception.ILO): enum of the sensor linearisation of a channel.

namespace Perception.ILO.Engine
{
    public enum CtrlChannelLinearizationType
    {
        ctrlLinearization_None,
        ctrlLinearization_Polynomial
    }
}
