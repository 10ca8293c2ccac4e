// Stand-in for the acquisition engine (Perception.ILO): enum of the kinds of archive folders.

namespace Perception.ILO.Engine
{
    public enum RmArchiveFolderType
    {
        rmFolderLocal,
        rmFolderMainframe
    }
}
