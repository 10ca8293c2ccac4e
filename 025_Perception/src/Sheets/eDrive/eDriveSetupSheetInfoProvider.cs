/*
 * Supplies the sheet's display name and icon from resources, a preferred index of -1 and normal
 * manual creation. eDriveSetupSheet names this type in its SheetInformationProvider attribute.
 */
using System.Drawing;

using Perception.Sheets;

namespace Perception.Sheets.eDrive
{
    public class eDriveSetupSheetInfoProvider : ISheetInformationProvider
    {
        #region ISheetInformationProvider Members

        public string Name
        {
            get
            {
                return Properties.Resources.IDS_SHEET_NAME;
            }
        }

        public System.Drawing.Icon Icon
        {
            get
            {
                return Properties.Resources.SheetIcon;
            }
        }

        public int PreferredSheetIndex
        {
            get
            {
                return -1;
            }
        }

        public ManuallyCreateType ManuallyCreatable
        {
            get
            {
                return ManuallyCreateType.NormalCreation;
            }
        }

        #endregion
    }
}
