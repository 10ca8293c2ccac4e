// Stand-in for the Hbm.Api device library (simulated QuantumX system): the QuantumX-only commands of a module.
using System;

namespace Hbm.Api.QuantumX
{
    public class QuantumXAdditionalFeatures
    {
        readonly QuantumXDevice m_device;

        internal QuantumXAdditionalFeatures(QuantumXDevice device)
        {
            m_device = device;
        }

        /// <summary>
        /// Restarts the connected module: it drops the connection and is away from the network
        /// for a few seconds.
        /// </summary>
        public void Reboot()
        {
            if (!m_device.IsConnected)
                throw new InvalidOperationException("Device " + m_device.Name + " is not connected.");
            m_device.Restart();
        }
    }
}
