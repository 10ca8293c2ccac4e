namespace Perception
{
    /// <summary>
    /// The kinds of licence key: the small numbers are dongles, file-based and other licences start at
    /// 0x1000.
    /// </summary>
    public enum KeyType
    {
        Undefined = -1,
        Hasp_Local = 0,
        Hasp_10 = 10,
        Hasp_50 = 10,
        Hasp_Unlimited = 250,
        File = 0x1000,
        Integrated = 0x1001,
        Free = 0x1002,
        Offline = 0x1003
    }
}
