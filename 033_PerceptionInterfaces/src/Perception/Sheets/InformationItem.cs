namespace Perception.Sheets
{
    /// <summary>
    /// What ISheetInfoRetriever.GetInformation is asked for.
    /// </summary>
    public enum InformationItem
    {
        /// <summary>A string.</summary>
        SheetDescription,

        /// <summary>The licence options of which one must be granted: a List&lt;long&gt; or a long.</summary>
        LicenseKeyOption,

        /// <summary>The sheet's base restriction ID, as a RestrictionBase.</summary>
        SheetBaseID,

        /// <summary>The sheet type's fixed ID, as a long.</summary>
        SheetID,
    }
}
