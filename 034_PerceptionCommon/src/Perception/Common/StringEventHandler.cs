/*
 * Declares a handler that receives one string and no sender.
 */
namespace Perception.Common
{
    public delegate void StringEventHandler(string text);
}
