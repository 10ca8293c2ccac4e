namespace ValvaTia
{
    /// <summary>
    /// Paths the version stamp refers to.
    /// </summary>
    internal static class Consts
    {
        /// <summary>
        /// The product's native helper library, relative to the program folder.
        /// </summary>
        internal const string RelativePathToperc32 = "perc32.dll";
    }
}
