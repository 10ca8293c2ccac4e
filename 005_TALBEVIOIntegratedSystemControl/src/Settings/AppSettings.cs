/*
 * Declares an empty settings class with no members.
 */
namespace TALBEVIO.IntegratedSystem.Control.Settings
{
    class AppSettings
    {
    }
}
