// Stand-in for the acquisition engine (Perception.ILO): the folder recordings currently go to.
namespace Perception.ILO.Engine
{
    public class RmFolder
    {
        internal RmFolder(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }
}
