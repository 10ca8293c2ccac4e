/*
 * Declares the handler for a recorder joining or leaving a group.
 */
namespace Perception.EngineCommon.EventSubscribers.Delegates
{
    using Perception.EngineCommon.EventSubscribers.EventArgs;

    public delegate void GroupRecorderEventHandler(object sender, GroupRecorderEventArgs e);
}
