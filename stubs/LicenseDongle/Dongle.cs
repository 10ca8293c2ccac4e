// Stand-in for the licence dongle's API, which SecurityKeyHelper wraps. No licence key is present on this
// machine and none is made: every call refuses. Login opens no session (handle 0, KeyNotFound); status,
// information and memory reads give nothing (KeyNotFound); a key update file is never applied
// (UpdateRefused). Nothing here lets a caller pass a licence check.
namespace LicenseDongle
{
    public static class Dongle
    {
        /// <summary>Opens a session with the key for the program; handle 0 when no key is found.</summary>
        public static DongleStatus Login(int programId, out int handle)
        {
            handle = 0;
            return DongleStatus.KeyNotFound;
        }

        public static DongleStatus Logout(int handle)
        {
            return DongleStatus.KeyNotFound;
        }

        /// <summary>The state of the key of the session.</summary>
        public static DongleStatus GetStatus(int handle)
        {
            return DongleStatus.KeyNotFound;
        }

        /// <summary>One information item of the key (id, expiration, options, ...); null when no key is found.</summary>
        public static DongleStatus GetInfo(int handle, int item, out object value)
        {
            value = null;
            return DongleStatus.KeyNotFound;
        }

        /// <summary>Reads the key's memory from offset into buffer; nothing is read when no key is found.</summary>
        public static DongleStatus Read(int handle, int offset, byte[] buffer)
        {
            return DongleStatus.KeyNotFound;
        }

        /// <summary>Applies a key update file to the key: always refused here.</summary>
        public static DongleStatus Update(int handle, string keyFile)
        {
            return DongleStatus.UpdateRefused;
        }

        public static string GetErrorText(DongleStatus status)
        {
            switch (status)
            {
                case DongleStatus.Ok: return "The licence key call succeeded.";
                case DongleStatus.KeyNotFound: return "No licence key was found on this computer.";
                default: return "The key update was refused: no licence key was found on this computer.";
            }
        }
    }
}
