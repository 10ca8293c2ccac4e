/*
 * Assigns fixed numeric IDs, starting at 1, to five eDrive setup sheet actions.
 */
using Perception.Interfaces;

namespace Perception.Sheets.eDrive
{
    enum eDriveSetupSheetRestrictionID
    {
        LoadSetup = 1,
        SaveSetup = 2,
        SelectApplication = 3,
        OpenQuickStart = 4,
        OpenManual = 5,
    }
}
