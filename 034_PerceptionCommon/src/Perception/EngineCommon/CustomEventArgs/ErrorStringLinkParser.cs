namespace Perception.EngineCommon.CustomEventArgs
{
    using System.Text.RegularExpressions;

    /// <summary>
    /// The engine's messages may carry links (help topics, files) as markup: Parse gives the plain
    /// text, the linked words kept.
    /// </summary>
    public static class ErrorStringLinkParser
    {
        private static readonly Regex s_Markup = new Regex("<[^<>]*>", RegexOptions.Compiled);

        public static string Parse(string text)
        {
            return string.IsNullOrEmpty(text) ? text : s_Markup.Replace(text, string.Empty);
        }
    }
}
