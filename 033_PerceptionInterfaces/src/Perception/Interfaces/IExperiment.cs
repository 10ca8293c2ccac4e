namespace Perception.Interfaces
{
    using System.Windows.Forms;

    /// <summary>
    /// Loads an experiment: a recording with the workbench saved into it.
    /// </summary>
    public interface IExperiment
    {
        LoadExperimentResult Load(IWin32Window Owner);

        LoadExperimentResult Load(string Path);
    }
}
