namespace Perception.Interfaces.RTFormulas
{
    /// <summary>
    /// A character that starts auto-completion in a formula editor, the character that ends it,
    /// and what the data provider completes there (its own value, e.g. an AutoCompletionType).
    /// </summary>
    public class PrefixInfo
    {
        public PrefixInfo(char prefix, char terminator, object info)
        {
            Prefix = prefix;
            Terminator = terminator;
            Info = info;
        }

        public char Prefix { get; private set; }
        public char Terminator { get; private set; }
        public object Info { get; private set; }
    }
}
