/*
 * Answers information queries for eDriveSetupSheet: the description from resources, a fixed long
 * sheet ID, and RestrictionBase.HideBrowser as the base ID. The returned Type is that of the value
 * placed in Information.
 */
using System;
using Perception.Sheets;

namespace Perception.Sheets.eDrive
{
    public class eDriveSetupSheetInfoRetriever : ISheetInfoRetriever
    {


        #region ISheetInfoRetriever Members

        public Type GetInformation(InformationItem item, out Object Information)
        {
            switch (item)
            {
                case InformationItem.SheetDescription:
                    Information = Properties.Resources.IDS_SHEET_DESCRIPTION;
                    break;
                case InformationItem.SheetID:
                    Information = (long)8914111;
                    break;
                case InformationItem.SheetBaseID:
                    Information = RestrictionBase.HideBrowser;
                    break;
                default:
                    // An unknown item gets a new plain object, so the caller receives
                    // System.Object as the type.
                    Information = new Object();
                    break;
            }
            return Information.GetType();
        }

        #endregion
    }
}
