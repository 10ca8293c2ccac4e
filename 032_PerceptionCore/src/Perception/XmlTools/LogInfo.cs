namespace Perception.XmlTools
{
    using System;

    /// <summary>
    /// The header of a log: its name, the product and version that write it, and when it began.
    /// </summary>
    public class LogInfo
    {
        public LogInfo(string name, string product, string version, DateTime started)
        {
            Name = name;
            Product = product;
            Version = version;
            Started = started;
        }

        public string Name { get; }

        public string Product { get; }

        public string Version { get; }

        public DateTime Started { get; }
    }
}
