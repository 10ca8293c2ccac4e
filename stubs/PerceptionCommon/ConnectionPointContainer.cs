// Part of the PerceptionCommon stand-in: a plain managed IConnectionPointContainer, so that objects
// of the stand-ins (pool entries, data sources, engine objects) raise their COM event interfaces to
// sinks that advise through FindConnectionPoint, as the callers do.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices.ComTypes;

namespace PerceptionCommon
{
    /// <summary>
    /// Keeps one connection point per event interface GUID. Fire calls every sink advised on that
    /// interface and traces any exception a sink throws.
    /// </summary>
    public class ConnectionPointContainer : IConnectionPointContainer
    {
        private readonly Dictionary<Guid, Point> m_Points = new Dictionary<Guid, Point>();

        /// <summary>Offers one connection point per given event interface.</summary>
        public ConnectionPointContainer(params Type[] EventInterfaces)
        {
            foreach (Type t in EventInterfaces)
                m_Points[t.GUID] = new Point(this, t);
        }

        /// <summary>Calls Raise on every sink advised for TSink; a failing sink does not stop the others.</summary>
        public void Fire<TSink>(Action<TSink> Raise) where TSink : class
        {
            Point p;
            if (!m_Points.TryGetValue(typeof(TSink).GUID, out p))
                return;
            foreach (object sink in p.Sinks())
            {
                TSink s = sink as TSink;
                if (s == null)
                    continue;
                try { Raise(s); }
                catch (Exception ex) { System.Diagnostics.Trace.WriteLine(ex); }
            }
        }

        void IConnectionPointContainer.EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
        {
            // Throws here, whereas the COM contract returns an enumerator of the connection
            // points.
            throw new NotImplementedException();
        }

        void IConnectionPointContainer.FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            Point p;
            m_Points.TryGetValue(riid, out p);
            ppCP = p;
        }

        private class Point : IConnectionPoint
        {
            private readonly ConnectionPointContainer m_Owner;
            private readonly Type m_Interface;
            private readonly Dictionary<int, object> m_Sinks = new Dictionary<int, object>();
            private int m_NextCookie = 1;

            internal Point(ConnectionPointContainer owner, Type itf)
            {
                m_Owner = owner;
                m_Interface = itf;
            }

            internal object[] Sinks()
            {
                lock (m_Sinks)
                {
                    object[] a = new object[m_Sinks.Count];
                    m_Sinks.Values.CopyTo(a, 0);
                    return a;
                }
            }

            public void Advise(object pUnkSink, out int pdwCookie)
            {
                pdwCookie = 0;
                // A sink that lacks the interface gets cookie 0 and no error here, whereas the COM
                // contract fails Advise with CONNECT_E_CANNOTCONNECT.
                if (!m_Interface.IsInstanceOfType(pUnkSink))
                    return;
                lock (m_Sinks)
                {
                    pdwCookie = m_NextCookie++;
                    m_Sinks[pdwCookie] = pUnkSink;
                }
            }

            public void Unadvise(int dwCookie)
            {
                lock (m_Sinks)
                {
                    if (!m_Sinks.Remove(dwCookie))
                        throw new ArgumentException("Unknown cookie", "dwCookie");
                }
            }

            public void GetConnectionInterface(out Guid pIID)
            {
                pIID = m_Interface.GUID;
            }

            public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC)
            {
                ppCPC = m_Owner;
            }

            public void EnumConnections(out IEnumConnections ppEnum)
            {
                throw new NotImplementedException();
            }
        }
    }
}
