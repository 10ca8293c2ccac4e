using System.Drawing;
using Perception.Sheets.ProbeStatus.Status_Control;

namespace Perception.Sheets.ProbeStatus
{
    /// <summary>
    /// Define Sheet information
    /// </summary>
    public class SheetControlInfoProvider : ISheetInformationProvider
    {
        public string Name
        {
            get { return Perception.Sheets.ProbeStatus.Properties.Resources.IDS_USERNAME; }
        }

        public System.Drawing.Icon Icon
        {
            get { return SheetControl.SheetIcon; }
        }

        /// <summary>
        /// -1 is returned in place of a preferred position.
        /// </summary>
        public int PreferredSheetIndex
        {
            get { return -1; }
        }

        public ManuallyCreateType ManuallyCreatable
        {
            // NormalCreation is the value reported to the host for manual creation.
            get { return ManuallyCreateType.NormalCreation; }
        }
    }
}
