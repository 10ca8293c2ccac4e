/*
 * Declares a contract for parsing command-line arguments, limited to the ParameterType flags
 * given.
 */
using Perception.Ipc;
namespace Perception.Interfaces
{
    interface IRemotableIPC
    {
        void ParseCommandLine(string[] Args, ParameterType HandleType);
    }
}
