namespace Perception.DXperience.Enumerations
{
    /// <summary>
    /// The images of the balance commands (ImageManager keys).
    /// </summary>
    public enum ZeroBalanceImage
    {
        Balance,
        BalanceUndo,
        BalanceVerifyBridge,
    }
}
