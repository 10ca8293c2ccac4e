/*
 * Moves a file as one step of the base class's transfers. The target folder is created first, and
 * an existing target is deleted beforehand because File.Move fails when the destination exists.
 */
using System.IO;
using System.Windows.Forms;

namespace Perception
{
    /// <summary>Moves files on a worker thread, replacing existing targets.</summary>
    internal class FileAsyncMove : FileAsyncCopyMoveBase
    {
        public FileAsyncMove(FileTransferInformation[] transfers, IWin32Window owner) : base(transfers, owner) { }

        protected override void Transfer(string source, string destination)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(destination));
            if (File.Exists(destination)) File.Delete(destination);
            File.Move(source, destination);
        }
    }
}
