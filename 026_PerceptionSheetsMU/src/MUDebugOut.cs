/*
 * Provides a static Show(id, msg) call whose body does nothing.
 */
namespace Perception.Sheets.MU
{
    internal class MUDebugOut
    {
        internal static void Show(string id, string msg)
        {
            
        }
    }
}
