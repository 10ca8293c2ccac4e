/*
 * Answers sheet information requests with a fixed description text, a fixed long sheet ID, or a
 * new plain object for any other item, and returns the runtime type of what it produced.
 */
using System;

namespace Perception.Sheets
{
    public class UserSheetInfoRetriever : ISheetInfoRetriever
    {
        /// <summary>
        /// The description and the sheet's ID; other items get a plain object.
        /// </summary>
        public Type GetInformation(InformationItem item, out object Information)
        {
            switch (item)
            {
                case InformationItem.SheetDescription:
                    Information = "A sheet for displays, tables and meters";
                    break;
                case InformationItem.SheetID:
                    Information = (long)8914112;
                    break;
                default:
                    Information = new object();
                    break;
            }
            // Every branch assigns Information, so GetType always has an object.
            return Information.GetType();
        }
    }
}
