namespace Perception.Sheets.MU
{
    /// <summary>
    /// The kind of hardware a data sheet describes.
    /// </summary>
    public enum DocCategory
    {
        Card,
        CurrentTransducer,
        Voltagetransducer,
        MechnicalTransducer
    }
}
