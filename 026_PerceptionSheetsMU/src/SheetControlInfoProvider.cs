/*
 * Supplies the sheet's name, icon, preferred index and creation type to the sheet framework, which
 * reaches this class through the SheetInformationProvider attribute on SheetControl; name and icon
 * match those SheetControl itself uses.
 */
using System.Drawing;
using Perception.Sheets.MU.Properties;

namespace Perception.Sheets.MU
{
    public class SheetControlInfoProvider : ISheetInformationProvider
    {
        #region ISheetInformationProvider Members

        public string Name
        {
            get { return MUVersionInfo.Instance.VersionAsTitle; }
        }

        public Icon Icon
        {
            get { return Resources.SheetIcon; }
        }

        public int PreferredSheetIndex
        {
            get { return -1; }
        }

        public ManuallyCreateType ManuallyCreatable
        {
            get { return ManuallyCreateType.NormalCreation; }
        }
        #endregion
    }
}
