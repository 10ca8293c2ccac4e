// Part of the Windows API stand-in: shlwapi's StrCmpLogicalW, the "natural" order of file names, done in
// .NET: runs of digits compare by their numeric value, other characters without regard to case.
using System;
using System.Globalization;

namespace Perception.Win32
{
    public static class Shlwapi
    {
        /// <summary>Returns -1, 0 or 1, e.g. "file2" before "file10".</summary>
        public static int StrCmpLogicalW(string psz1, string psz2)
        {
            psz1 = psz1 ?? string.Empty;
            psz2 = psz2 ?? string.Empty;
            int i = 0, j = 0;
            while (i < psz1.Length && j < psz2.Length)
            {
                int result;
                if (char.IsDigit(psz1[i]) && char.IsDigit(psz2[j]))
                {
                    int start1 = i, start2 = j;
                    while (i < psz1.Length && char.IsDigit(psz1[i])) i++;
                    while (j < psz2.Length && char.IsDigit(psz2[j])) j++;
                    string digits1 = psz1.Substring(start1, i - start1).TrimStart('0');
                    string digits2 = psz2.Substring(start2, j - start2).TrimStart('0');
                    result = digits1.Length != digits2.Length ? digits1.Length.CompareTo(digits2.Length) : string.CompareOrdinal(digits1, digits2);
                }
                else
                {
                    result = string.Compare(psz1, i, psz2, j, 1, CultureInfo.CurrentCulture, CompareOptions.IgnoreCase);
                    i++;
                    j++;
                }
                if (result != 0)
                    return Math.Sign(result);
            }
            return Math.Sign((psz1.Length - i).CompareTo(psz2.Length - j));
        }
    }
}
