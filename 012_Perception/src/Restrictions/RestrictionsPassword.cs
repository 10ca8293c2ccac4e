/*
 * Keeps the restrictions password only as a lowercase hex MD5 digest of its UTF-8 bytes, together
 * with a PasswordRequired flag. SetRestrictionsPassword accepts either plain text, which must meet
 * a minimum length and is then hashed, or an already hashed string, which is stored as given.
 * IsValidPassword hashes the candidate and compares it with the stored digest, ignoring case.
 * ReInit goes back to the empty, not-required state.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace Perception.Restrictions
{
    internal class RestrictionsPassword
    {
        #region ctors

        /// <summary>
        /// Constructor
        /// </summary>
        public RestrictionsPassword()
        {
            m_RestrictonsPassword = string.Empty;
            PasswordRequired = false;
        }

        #endregion //ctors

        #region Properties

        /// <summary>
        /// True only after the last store call accepted a password; a rejected store call sets it
        /// to false.
        /// </summary>
        internal bool PasswordRequired { get; set; }

        #endregion //Properties

        #region Methods

        #region Public Methods

        internal void ReInit()
        {
            m_RestrictonsPassword = string.Empty;
            PasswordRequired = false;
        }

        /// <summary>
        /// Returns the stored digest, never the plain text, and an empty string when none is set.
        /// </summary>
        internal string GetRestrictionsPassword()
        {
            return m_RestrictonsPassword;
        }

        internal bool SetRestrictionsPassword(string restrictonsPassword, EncriptionMode encriptionMode)
        {
            return StoreRestrictionsPassword(restrictonsPassword, encriptionMode);
        }

        internal bool IsValidPassword(string restrictonsPassword)
        {
            bool isValidPassword = false;
            using (MD5 md5Hash = MD5.Create())
            {
                // Verify a hash against a string.
                isValidPassword = VerifyMd5Hash(md5Hash, restrictonsPassword, m_RestrictonsPassword);
            }

            return isValidPassword;
        }

        /// <summary>
        /// Compares the code with a string computed from the local clock: the month as two digits
        /// followed by the day of the month plus DayOfWeek (Sunday = 0), written with at least two
        /// digits. For example, day 28 with DayOfWeek 6 adds up to 34. The comparison is
        /// culture-sensitive through string.Compare.
        /// </summary>
        internal bool IsValidUnlockCode(string unlockCode)
        {
            DateTime now = DateTime.Now;
            string mmdd = now.Month.ToString("00") + ((now.Day + (int)now.DayOfWeek)).ToString("00");
            return string.Compare(mmdd, unlockCode) == 0;
        }

        /// <summary>
        /// Null or empty is always rejected; the minimum length of 6 applies only to plain text, so
        /// a hashed value of any non-empty length passes.
        /// </summary>
        internal bool PasswordHasValidFormat(string restrictonsPassword, EncriptionMode encriptionMode)
        {
            if (string.IsNullOrEmpty(restrictonsPassword))
            {
                return false;
            }

            if (encriptionMode == EncriptionMode.Decrypted)
            {
                if (restrictonsPassword.Length < MinimumPasswordLength)
                {
                    return false;
                }
            }
                
            return true;
        }

        #endregion // Public Methods

        #region Encription / Decription Implementation

        private bool StoreRestrictionsPassword(string restrictonsPassword, EncriptionMode encriptionMode)
        {
            bool isPasswordStored = false;

            // The flag is cleared before validation, so a rejected password turns it off while the
            // previous digest stays stored.
            PasswordRequired = false;

            if (PasswordHasValidFormat(restrictonsPassword, encriptionMode))
            {

                isPasswordStored = true;
                PasswordRequired = true;
                switch (encriptionMode)
                {
                    case EncriptionMode.Decrypted:
                        m_RestrictonsPassword = EncryptRestrictionPassword(restrictonsPassword);
                        break;
                    case EncriptionMode.Encrypted:
                        // An Encrypted value is stored without checking that it looks like a
                        // digest.
                        m_RestrictonsPassword = restrictonsPassword;
                        break;
                    default:
                        throw new ArgumentException(string.Format("Invalid encription mode: {0}", encriptionMode));
                }
                        
            }

            return isPasswordStored;
        }

        private string EncryptRestrictionPassword(string restrictonsPassword)
        {

            using (MD5 md5Hash =  MD5.Create())
            {
                return GetMd5Hash(md5Hash, restrictonsPassword);
            }
        }

        private string GetMd5Hash(MD5 md5Hash, string input)
        {
            // Convert the input string to a byte array and compute the hash.
            byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));

            // Create a new Stringbuilder to collect the bytes
            // and create a string.
            StringBuilder sBuilder = new StringBuilder();

            // Loop through each byte of the hashed data 
            // and format each one as a hexadecimal string.
            for (int i = 0; i < data.Length; i++)
            {
                sBuilder.Append(data[i].ToString("x2"));
            }

            // Return the hexadecimal string.
            return sBuilder.ToString();
        }

        /// <summary>
        /// The comparison ignores case, so a stored digest written in uppercase hex still matches.
        /// </summary>
        private bool VerifyMd5Hash(MD5 md5Hash, string input, string hash)
        {
            // Hash the input.
            string hashOfInput = GetMd5Hash(md5Hash, input);

            // Create a StringComparer an compare the hashes.
            return System.StringComparer.OrdinalIgnoreCase.Compare(hashOfInput, hash) == 0;
        }

        #endregion // Encription / Decription Implementation

        #endregion //Methods

        internal enum EncriptionMode
        {
            Decrypted,
            Encrypted
        }

        #region Constants
        internal const int MinimumPasswordLength = 6;
        #endregion // Constants

        #region Data

        string m_RestrictonsPassword = string.Empty;
        #endregion // Data

    }
}
