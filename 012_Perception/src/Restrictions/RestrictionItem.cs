/*
 * Node of a restriction hierarchy holding a display text, a combined id, the current restriction
 * value and an exception flag. The constructor registers each item with its parent, which gives
 * the form the child lists it walks to build the tree and work out mixed checkbox states.
 */
using Perception.Common.Helpers;
using Perception.Properties;
using Perception.Win32;

using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Perception.Restrictions
{
    class RestrictionItem
    {
        internal RestrictionItem(RestrictionItem parent, int baseId, int id, string text, RestrictionsType restriction, bool isException)
        {
            Parent = parent;
            // Combined id, for example baseId 0x200 with id 3 gives 0x203. A negative id gives -1,
            // which the form's tree builder skips.
            RestrictionId = id >= 0 ? baseId + id : -1;
            Text = FilteredText(text);
            Restriction = restriction;
            IsException = isException;

            if (Parent != null)
            {
                Parent.AddChildItem(this);
            }
        }
        /// <summary>
        /// Removes only the first '&amp;' and keeps the rest: "&amp;File" gives "File" and
        /// "A&amp;&amp;B" gives "A&amp;B".
        /// </summary>
        string FilteredText(string text)
        {
            string filteredText = text;
            int index = text.IndexOf('&');
            if (index >= 0)
            {
                filteredText = text.Remove(index,1);
            }
            return filteredText;
        }
        void AddChildItem(RestrictionItem controlItem)
        {
            m_ChildItems.Add(controlItem);
        }

        internal RestrictionItem Parent { get; set; }
        internal int RestrictionId { get; set; }
        internal string Text { get; set; }
        internal RestrictionsType Restriction { get; set; }
        /// <summary>
        /// Any nonzero value counts as restricted.
        /// </summary>
        internal bool Restricted { get { return Restriction != 0; } }

        List<RestrictionItem> m_ChildItems = new List<RestrictionItem>();
        internal IEnumerable<RestrictionItem> ChildItems { get { return m_ChildItems; } }

        internal bool IsException { get; set; }

        /// <summary>
        /// True when no descendant at any depth is restricted. An item with no children returns
        /// true. The item's own value is not checked, except in the assertion below.
        /// </summary>
        internal bool AllChildrenEnabled()
        {
            bool returnValue = true;

            // Check children
            foreach (var child in ChildItems)
            {
                if (child.Restricted)
                {
                    returnValue = false;
                    break;
                }
                if (!child.AllChildrenEnabled())
                {
                    returnValue = false;
                    break;
                }
            }
            if (returnValue && m_ChildItems.Count > 0)
            {
                // An item whose descendants are all enabled is expected to be unrestricted itself.
                percLib32.PERC_ASSERT_ERROR((Restriction == RestrictionsType.RESTRICTION_NONE) == returnValue, "");
            }
            return returnValue;
        }
        public override string ToString()
        {
            // The id is printed in hex, so 0x105 appears as "[105]".
            return string.Format("[{0:X}] {1}: {2}", RestrictionId, Text, Restriction);
        }
    }
}
