/*
 * Declares the handler raised when an engine component's name changes.
 */
namespace Perception.EngineCommon.EventSubscribers.Delegates
{
    using Perception.EngineCommon.EventSubscribers.EventArgs;

    public delegate void EngineComponentNameChangedEventHandler(object sender, EngineComponentNameChangedEventArgs e);
}
