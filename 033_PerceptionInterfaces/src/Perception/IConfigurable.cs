namespace Perception
{
    using System.Windows.Forms;

    /// <summary>
    /// An object with a setup dialog.
    /// </summary>
    public interface IConfigurable
    {
        DialogResult Configure(IWin32Window owner);
    }
}
