using System;
using Perception;

namespace Perception
{
    /// <summary>
    /// Structure of info defined in the File Menu strip control in the resource file.
    /// </summary>
    internal class MenuItemData
    {
        /// <summary>
        /// The character that separates values defined in the resource file.
        /// </summary>
        private const char SEPARATOR = '|';
        /// <summary>
        /// Has the not parsed values defined in the resource file.
        /// </summary>
        private readonly string m_strOriginalValues;
        /// <summary>
        /// The Resource ID of this menu item.
        /// </summary>
        public int ID
        {
            get
            {
                return m_iID;
            }
        }
        /// <summary>
        /// The text of this menu item
        /// </summary>
        public string Text
        {
            get
            {
                return m_strText;
            }
        }
        /// <summary>
        /// The description of the menu item
        /// </summary>
        public string Description
        {
            get
            {
                return m_strDescription;
            }
        }
        /// <summary>
        /// The tool tip for the item.
        /// </summary>
        public string ToolTip
        {
            get
            {
                return m_strToolTip;
            }
        }

        private Int32 m_iID = -1;
        private string m_strText = "";
        private string m_strDescription = "";
        private string m_strToolTip = "";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ItemValues">The raw string for the item values.</param>
        public MenuItemData(string ItemValues)
        {
            m_strOriginalValues = ItemValues;
            ParseValues();
        }
        /// <summary>
        /// Parses the string values into standardized members
        /// </summary>
        private void ParseValues()
        {
            // Null or empty input leaves the defaults: ID -1 and empty text, description and
            // tooltip.
            if (string.IsNullOrEmpty(m_strOriginalValues))
            {
                return;
            }
            //Number of Separators + 1
            Int32 nCount = Enum.GetValues(typeof(MenuItemDataIndex)).Length;

            // The split limit is the number of MenuItemDataIndex values, so any extra separators
            // stay inside the last field; with four values, "5|Open|Opens|Tip|x" gives a tooltip
            // of "Tip|x".
            string[] arrStrList = m_strOriginalValues.Split(new char[] { SEPARATOR }, nCount);
            // One field means the whole string is the text and the ID stays -1, whatever position
            // Text has in the enum.
            if (arrStrList.Length == 1)
            {
                //Only text.
                m_strText = arrStrList[0];
                return;
            }
            Int32 nIndex = (int)MenuItemDataIndex.Id;
            // Each field is read only if the split gave enough parts, so a short string leaves the
            // remaining fields at their defaults.
            if (arrStrList.Length >= (nIndex + 1))
            {
                // A failed TryParse sets m_iID to 0, not -1, so a non-numeric id reads as 0.
                Int32.TryParse(arrStrList[nIndex], out m_iID);
            }
            nIndex = (int)MenuItemDataIndex.Text;
            if (arrStrList.Length >= (nIndex + 1))
            {
                m_strText = arrStrList[nIndex];
            }
            nIndex = (int)MenuItemDataIndex.Description;
            if (arrStrList.Length >= (nIndex + 1))
            {
                m_strDescription = arrStrList[nIndex];
            }
            nIndex = (int)MenuItemDataIndex.ToolTip;
            if (arrStrList.Length >= (nIndex + 1))
            {
                m_strToolTip = arrStrList[nIndex];
            }
        }

    }
}
//EOF
