using System.Collections.Generic;

namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// This interface should be implemented by PoWi elements that save their properties
    /// by storing string representations in comma separated key value pairs
    /// </summary>
    public interface IPWConfigViaKeyValuePairs
    {
        /// <summary>
        /// Saves model to key-value pairs
        /// </summary>
        /// <param name="config">The Dictionary key and value pair</param>
        void GetConfig(ref Dictionary<string, string> config);

        /// <summary>
        /// Creates model from key-value pairs
        /// </summary>
        /// <param name="config">The Dictionary key and value pair</param>
        void SetConfig(ref Dictionary<string, string> config);
    }
}
