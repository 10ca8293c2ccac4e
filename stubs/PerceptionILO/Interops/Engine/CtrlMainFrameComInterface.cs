// Stand-in for the acquisition engine's interop types (Perception.ILO.Interops.Engine): the COM face of a
// simulated mainframe: its real-time formula database raises _ICtrlRTFormulaDBEvents through it.
using System;
using System.Runtime.InteropServices.ComTypes;
using PerceptionCommon;

namespace Perception.ILO.Interops.Engine
{
    internal class CtrlMainFrameComInterface : ICtrlMainFrame, IConnectionPointContainer
    {
        readonly Perception.ILO.Engine.RTFormulaDBWrapper m_Wrapper;

        internal CtrlMainFrameComInterface(Perception.ILO.Engine.RTFormulaDBWrapper wrapper)
        {
            m_Wrapper = wrapper;
        }

        public string Name => m_Wrapper.MainFrameName;

        void IConnectionPointContainer.EnumConnectionPoints(out IEnumConnectionPoints ppEnum) =>
            ((IConnectionPointContainer)m_Wrapper.Events).EnumConnectionPoints(out ppEnum);

        void IConnectionPointContainer.FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP) =>
            ((IConnectionPointContainer)m_Wrapper.Events).FindConnectionPoint(ref riid, out ppCP);
    }
}
