namespace Perception.Controls
{
    /// <summary>
    /// The licence options the program's commands ask for, as numbers for
    /// SecurityKeyHelper.OptionAllowed.
    /// </summary>
    public static class SecurityKeyCode
    {
        /// <summary>
        /// New, duplicate and delete workbooks: several workbooks.
        /// </summary>
        public const int AllowNewOption = (int)PerceptionOptions.MultiWorkbook;
    }
}
