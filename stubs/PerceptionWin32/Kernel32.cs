// Part of the Windows API stand-in: the kernel32 calls that the parts make, done with .NET on this machine.
// MoveFileEx moves files at once; a move scheduled for the next reboot is recorded (SystemActions), never
// done. GetPrivateProfileString reads ini files. SetThreadLocale checks the locale id; no native code here
// reads a thread locale, so nothing else changes.
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace Perception.Win32
{
    public static class Kernel32
    {
        [Flags]
        public enum MoveFileFlags
        {
            MOVEFILE_REPLACE_EXISTING = 0x1,
            MOVEFILE_DELAY_UNTIL_REBOOT = 0x4
        }

        /// <summary>A null new name deletes the file. Returns false when the move fails.</summary>
        public static bool MoveFileEx(string lpExistingFileName, string lpNewFileName, MoveFileFlags dwFlags)
        {
            if ((dwFlags & MoveFileFlags.MOVEFILE_DELAY_UNTIL_REBOOT) != 0)
            {
                SystemActions.Record(string.Format("Kernel32.MoveFileEx at the next reboot: \"{0}\" -> \"{1}\" ({2})",
                    lpExistingFileName, lpNewFileName, dwFlags));
                return true;
            }
            try
            {
                if (lpNewFileName == null)
                {
                    File.Delete(lpExistingFileName);
                    return true;
                }
                if ((dwFlags & MoveFileFlags.MOVEFILE_REPLACE_EXISTING) != 0 && File.Exists(lpNewFileName))
                    File.Delete(lpNewFileName);
                File.Move(lpExistingFileName, lpNewFileName);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Copies the value of key in [section] of the ini file (names in any case, value trimmed and
        /// unquoted), or else lpDefault, into lpReturnedString, at most nSize - 1 characters; returns
        /// the number of characters copied.
        /// </summary>
        public static int GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, int nSize, string lpFileName)
        {
            string value = FindIniValue(lpAppName, lpKeyName, lpFileName) ?? (lpDefault ?? string.Empty).TrimEnd();
            if (value.Length > nSize - 1)
                value = value.Substring(0, Math.Max(0, nSize - 1));
            lpReturnedString.Length = 0;
            lpReturnedString.Append(value);
            return value.Length;
        }

        private static string FindIniValue(string section, string key, string file)
        {
            if (!File.Exists(file))
                return null;
            bool inSection = false;
            foreach (string rawLine in File.ReadAllLines(file))
            {
                string line = rawLine.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    inSection = string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                int equals = line.IndexOf('=');
                if (!inSection || line.StartsWith(";") || equals < 0)
                    continue;
                if (!string.Equals(line.Substring(0, equals).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    continue;
                string value = line.Substring(equals + 1).Trim();
                if (value.Length >= 2 && (value[0] == '"' || value[0] == '\'') && value[value.Length - 1] == value[0])
                    value = value.Substring(1, value.Length - 2);
                return value;
            }
            return null;
        }

        public static bool SetThreadLocale(int Locale)
        {
            try
            {
                CultureInfo.GetCultureInfo(Locale);
                return true;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }
    }
}
