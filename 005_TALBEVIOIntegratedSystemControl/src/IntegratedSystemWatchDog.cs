/*
 * Supplies the name that WatchDog prefixes with Global\ to name its shared event.
 */
namespace TALBEVIO.IntegratedSystem.Control
{
    class IntegratedSystemWatchDog : WatchDog
    {
        public override string Name
        {
            get { return "TALBEVIOIntegratedSystemService"; }
        }
    }
}
