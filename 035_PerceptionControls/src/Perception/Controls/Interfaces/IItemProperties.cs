namespace Perception.Controls.Interfaces
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// An item whose properties a properties tree lists: name and value texts.
    /// </summary>
    public interface IItemProperties
    {
        event EventHandler PropertiesChanged;

        IDictionary<string, string> Properties { get; }
    }
}
