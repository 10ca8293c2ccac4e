namespace Perception.Interfaces
{
    using System.Drawing;

    /// <summary>
    /// How a script action type shows in the script manager.
    /// </summary>
    public interface IScriptActionInfo
    {
        string Text { get; }

        string Category { get; }

        string HelpText { get; }

        Image Image { get; }
    }
}
