using System.Drawing;

namespace Perception.Sheets
{
    /// <summary>
    /// The user sheet's facts for the sheet manager: created by the user, as many as wanted.
    /// </summary>
    public class UserSheetInfoProvider : ISheetInformationProvider
    {
        public string Name => "Sheet";

        public Icon Icon => null;

        public int PreferredSheetIndex => -1;

        public ManuallyCreateType ManuallyCreatable => ManuallyCreateType.Multiple;
    }
}
