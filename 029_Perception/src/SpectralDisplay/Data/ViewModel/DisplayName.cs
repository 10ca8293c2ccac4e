/*
 * Wraps a display name, taken from a string or from a display-link source, so names can be
 * compared, sorted and used as keys. Null and empty names count as equal, sort before any other
 * name, and display as "None".
 */
using System;
using Perception.Interfaces.DisplayLink;

namespace Perception.SpectralDisplay.Data.ViewModel
{
    public class DisplayName : IComparable<DisplayName>, IComparable
    {
        private readonly string _item;
        public DisplayName(string item)
        {
            _item = item;
        }
        public DisplayName(IDisplayLinkSource item)
        {
            _item = item?.Name;
        }

        internal string Item => _item;


        #region Compare
        private int CompareTo(DisplayName other)
        {
            // Order of checks: two empty names tie and an empty name sorts first. Equal strings
            // then tie, and otherwise the culture-sensitive String.CompareTo decides.
            if (string.IsNullOrEmpty(_item))
            {
                if (string.IsNullOrEmpty(other.Item))
                {
                    return 0;
                }
                return -1;
            }

            if (other._item == _item)
            {
                return 0;
            }

            if(string.IsNullOrEmpty(other._item)) { return 1; }

            return _item.CompareTo(other._item);
        }


        int IComparable<DisplayName>.CompareTo(DisplayName other)
        {
            return CompareTo(other);
        }

        public override bool Equals(object obj)
        {
            if (obj is DisplayName)
            {
                return CompareTo(obj as DisplayName) == 0;
            }

            // Objects that are not DisplayName fall back to reference equality, so they are never
            // equal to this one.
            return base.Equals(obj);
        }
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(_item)) { return _item; }

            return "None";
        }

        public override int GetHashCode()
        {
            // A null name hashes like an empty string, which matches Equals treating the two as
            // equal.
            if (_item != null) { return _item.GetHashCode(); }
            return string.Empty.GetHashCode();
        }

        int IComparable.CompareTo(object obj)
        {
            if (obj is DisplayName)
            {          
                return CompareTo(obj as DisplayName);
            }
            // Any other object, including null, sorts before this one.
            return 1;
        }

        #endregion

    }
}
