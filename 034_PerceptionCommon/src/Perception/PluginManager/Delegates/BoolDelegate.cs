namespace Perception.PluginManager.Delegates
{
    /// <summary>
    /// A yes/no question about data (for the plug-in manager: an assembly).
    /// </summary>
    public delegate bool BoolDelegate(object Data);
}
