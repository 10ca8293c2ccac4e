// Stand-in for the acquisition engine (Perception.ILO): the archive folders of recordings kept on mainframes; the simulated mainframes record to the PC, so there are none.

namespace Perception.ILO.Engine
{
    public class RmArchiveFolders : EngineCollection<RmArchiveFolder>
    {
        internal RmArchiveFolders()
        {
        }
    }
}
