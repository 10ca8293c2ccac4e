// Stand-in for the acquisition engine's interop types (Perception.ILO.Interops.Engine): the events of a
// mainframe's real-time formula database, raised to sinks advised through the mainframe's ComInterface.
using System.Runtime.InteropServices;
using Perception.ILO.Engine;

namespace Perception.ILO.Interops.Engine
{
    [Guid("8D4E2F61-7A3B-4C5D-9E6F-1A2B3C4D5E01")]
    public interface _ICtrlRTFormulaDBEvents
    {
        void TextLinesCleared();
        void TextLineCleared(int lineNr);
        void TextLineChanged(int lineNr, string text);
        void TextLinesChanged();
        void RTFDBChannelDeploymentStatusChanged(int nodeId, CtrlRTFormulaDBResult status, double latencyPenalty, int deploymentLocation,
            double cpuLoad, double syncStorageLoad, CtrlRTFormulaDBResultType resultType);
        void RTFDBDeploymentFinished(CtrlRTFormulaDBDeploymentReason reason, CtrlRTFormulaDBResult status);
        void RTFDBFunctionParametersChanged(int nodeId);
        void RTFDBStorageInfoChanged(int systemUsed, int systemLimit);
    }
}
