/*
 * Compares strings for natural sort order by walking both with separate indexes, because a digit
 * run can have a different length in each string. It can be used through either comparer interface
 * or through the shared Default instance.
 */
namespace Perception.XmlTools
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Orders text the way people read it: runs of digits by their number ("File2" before
    /// "File10"), the rest without regard to case.
    /// </summary>
    public class StringLogicalComparer : IComparer<string>, IComparer
    {
        public static readonly StringLogicalComparer Default = new StringLogicalComparer();

        public int Compare(string x, string y)
        {
            // A null sorts before any string, and two nulls, or the same reference, are equal.
            if (ReferenceEquals(x, y))
            {
                return 0;
            }
            if (x == null)
            {
                return -1;
            }
            if (y == null)
            {
                return 1;
            }
            int i = 0;
            int j = 0;
            while (i < x.Length && j < y.Length)
            {
                if (char.IsDigit(x[i]) && char.IsDigit(y[j]))
                {
                    int startX = i;
                    int startY = j;
                    while (i < x.Length && char.IsDigit(x[i]))
                    {
                        i++;
                    }
                    while (j < y.Length && char.IsDigit(y[j]))
                    {
                        j++;
                    }
                    // Leading zeros are dropped so that runs compare by value. The run with more
                    // digits left is the larger number, and runs of equal length compare digit by
                    // digit. For example, "2" against "10" is 1 digit against 2, so "File2" sorts
                    // first. No numeric conversion is done, so runs of any length work.
                    string numberX = x.Substring(startX, i - startX).TrimStart('0');
                    string numberY = y.Substring(startY, j - startY).TrimStart('0');
                    int result = numberX.Length != numberY.Length ? numberX.Length.CompareTo(numberY.Length) : string.CompareOrdinal(numberX, numberY);
                    if (result != 0)
                    {
                        return result;
                    }
                }
                else
                {
                    // Characters that are not digits compare one at a time, ignoring case, in the
                    // current culture.
                    int result = string.Compare(x[i].ToString(), y[j].ToString(), StringComparison.CurrentCultureIgnoreCase);
                    if (result != 0)
                    {
                        return result;
                    }
                    i++;
                    j++;
                }
            }
            // When one string runs out, the one with fewer characters left is smaller, so "abc"
            // sorts before "abcd". "a01" and "a1" both end with nothing left and compare equal.
            return (x.Length - i).CompareTo(y.Length - j);
        }

        int IComparer.Compare(object x, object y)
        {
            // Objects that are not strings become null and so sort first.
            return Compare(x as string, y as string);
        }
    }
}
