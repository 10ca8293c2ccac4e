/*
 * Copies a file as one step of the base class's transfers. The target folder is created first, so
 * missing folders on the path don't fail the copy, and an existing target is overwritten.
 */
using System.IO;
using System.Windows.Forms;

namespace Perception
{
    /// <summary>Copies files on a worker thread, replacing existing targets.</summary>
    internal class FileAsyncCopy : FileAsyncCopyMoveBase
    {
        public FileAsyncCopy(FileTransferInformation[] transfers, IWin32Window owner) : base(transfers, owner) { }

        protected override void Transfer(string source, string destination)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(destination));
            File.Copy(source, destination, true);
        }
    }
}
