namespace Perception
{
    using System;
    using LicenseDongle;

    /// <summary>
    /// The texts of the licence key's error codes (the codes that SecurityKeyHelper.KeyFuncUpdateKey
    /// returns).
    /// </summary>
    public static class TorterioErrMsg
    {
        /// <summary>
        /// Sets message to the text of code; false (message unchanged) for a code the key does not know.
        /// </summary>
        public static bool GetErrorMessage(int code, ref string message)
        {
            if (!Enum.IsDefined(typeof(DongleStatus), code))
            {
                return false;
            }
            message = Dongle.GetErrorText((DongleStatus)code);
            return true;
        }
    }
}
