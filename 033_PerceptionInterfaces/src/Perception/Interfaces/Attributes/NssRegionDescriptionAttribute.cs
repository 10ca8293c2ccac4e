namespace Perception.Interfaces.Attributes
{
    using System;

    /// <summary>
    /// Where a workbench region lives in the workbench file: its storage and its stream.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class NssRegionDescriptionAttribute : Attribute
    {
        public NssRegionDescriptionAttribute(string store, string stream)
        {
            Store = store;
            Stream = stream;
        }

        public string Store { get; private set; }

        public string Stream { get; private set; }
    }
}
