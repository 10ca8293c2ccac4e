namespace Perception.Interfaces
{
    using System;

    /// <summary>
    /// A value with a name to show (in lists and combo boxes).
    /// </summary>
    public class NamedObject<T>
    {
        public NamedObject(string name, T data)
        {
            Name = name;
            Data = data;
        }

        public string Name { get; private set; }

        public T Data { get; private set; }

        public override string ToString()
        {
            return Name ?? string.Empty;
        }
    }
}
