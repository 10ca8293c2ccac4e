namespace Perception.Interfaces
{
    using System.Windows.Forms;

    /// <summary>
    /// An object whose setup dialog needs to know where it is set up.
    /// </summary>
    public interface IConfigurableEx
    {
        DialogResult Configure(IWin32Window owner, IConfigurableContext context);
    }
}
