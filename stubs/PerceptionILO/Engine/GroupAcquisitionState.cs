// Stand-in for the acquisition engine (Perception.ILO): how many recorders of a group are in each acquisition state.
namespace Perception.ILO.Engine
{
    public struct GroupAcquisitionState
    {
        public int iRun;
        public int iOneShot;
        public int iStop;
        public int iPause;
        public int iIdle;
    }
}
