// Stand-in for the acquisition engine (Perception.ILO): the sink through which a mainframe power-down reports
// its progress.
namespace Perception.ILO.Engine
{
    public interface ICtrlPowerDownProgress
    {
        void CurrentAction(string SystemText, string LocalText);
        void DoFinished();
    }
}
