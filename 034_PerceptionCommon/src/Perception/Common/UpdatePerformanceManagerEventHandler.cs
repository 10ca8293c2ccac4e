/*
 * Declares a handler that receives an UpdatePerformanceManager.Action value.
 */
namespace Perception.Common
{
    public delegate void UpdatePerformanceManagerEventHandler(UpdatePerformanceManager.Action action);
}
