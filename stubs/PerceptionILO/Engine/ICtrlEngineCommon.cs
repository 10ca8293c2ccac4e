// Stand-in for the acquisition engine (Perception.ILO): what every engine object offers: a numeric and a string
// identity.
namespace Perception.ILO.Engine
{
    public interface ICtrlEngineCommon
    {
        int Identifier { get; }
        string StringID { get; }
    }
}
