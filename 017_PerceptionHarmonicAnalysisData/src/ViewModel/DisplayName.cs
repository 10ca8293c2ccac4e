/*
 * Wraps an optional name so that names can be sorted and compared. Null and empty names equal each
 * other and sort before any other name, and other names compare with string.CompareTo. ToString
 * shows 'None' for a missing name.
 */
using System;
using Perception.Interfaces.DisplayLink;

namespace Perception.HarmonicAnalysis.Data.ViewModel
{
    public class DisplayName : IComparable<DisplayName>, IComparable
    {
        private string _item;

        public DisplayName(string item)
        {
            _item = item;
        }

        public DisplayName(IDisplayLinkSource item)
        {
            // A null source gives a null name, shown as 'None'.
            _item = item?.Name;
        }

        internal string Item
        {
            get { return _item; }
        }

        private int CompareTo(DisplayName other)
        {
            if (string.IsNullOrEmpty(_item))
            {
                if (string.IsNullOrEmpty(other.Item))
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                if (other._item == _item)
                {
                    return 0;
                }
                if (string.IsNullOrEmpty(other._item))
                {
                    return 1;
                }
                // Different non-empty names use culture-sensitive string comparison.
                return _item.CompareTo(other._item);
            }
        }

        int IComparable<DisplayName>.CompareTo(DisplayName other)
        {
            return CompareTo(other);
        }

        public override bool Equals(object obj)
        {
            if (obj is DisplayName) {
                return CompareTo(obj as DisplayName) == 0;
            }
            return base.Equals(obj);
        }
            public override string ToString()
        {
            if (!string.IsNullOrEmpty(_item))
            {
                return _item;
            }
            return "None";
        }

        public override int GetHashCode()
        {
            // Null hashes like the empty string, matching Equals, which treats the two as equal.
            return _item != null ? _item.GetHashCode() : string.Empty.GetHashCode();
        }

        int IComparable.CompareTo(object obj)
        {
            var other = obj as DisplayName;
            // Anything that is not a DisplayName, null included, sorts before this one.
            return other != null ? CompareTo(other) : 1;
        }
    }
}
