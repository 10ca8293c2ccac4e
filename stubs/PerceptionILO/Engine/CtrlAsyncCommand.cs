// Stand-in for the acquisition engine (Perception.ILO): an acquisition command (run, pause, stop). The
// simulated engine carries a command out before handing it back, so it is always executed.
using System;

namespace Perception.ILO.Engine
{
    public class CtrlAsyncCommand : IDisposable
    {
        internal CtrlAsyncCommand(CtrlRTFormulaDBResult result)
        {
            Result = result;
        }

        public CtrlCommandState State => CtrlCommandState.comCmdExecuted;

        /// <summary>ok when the command was carried out.</summary>
        public CtrlRTFormulaDBResult Result { get; }

        public void Dispose()
        {
        }
    }
}
