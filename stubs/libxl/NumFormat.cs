// Stand-in for libxl's NumFormat (built-in number formats); each value is Excel's built-in format number.
namespace libxl
{
    public enum NumFormat
    {
        /// <summary>Text ("@"): the value is kept as typed.</summary>
        NUMFORMAT_TEXT = 49
    }
}
