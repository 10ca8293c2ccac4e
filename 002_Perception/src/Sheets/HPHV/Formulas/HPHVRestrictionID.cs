namespace Perception.Sheets.HPHV.Formulas
{
    #region Enumerations

    /// <summary>
    /// An enumeration of all of the restrictions for this component.
    /// </summary>
    internal enum HPHVRestrictionID
    {
        /// <summary>
        /// Numbering starts at 1, so 0 names no restriction.
        /// </summary>
        LoadSetup = 1,
        SaveSetup = 2,
        EditMode = 3,
    }

    #endregion
}
