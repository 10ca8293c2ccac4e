/*
 * Wraps one device connector and hands out channel wrappers for it, creating each on first request
 * and caching it by channel index in m_channels. GetChannel, GetAnalogInChannel and GetCanChannel
 * each take the API lock. When the cache has no wrapper of the wanted kind, they build one from
 * m_connector.Channels[n], store it through SetChannel and return the cached entry. The typed
 * getters first test the connector's API type, and on a mismatch they report an assertion message
 * and return null. The facade and device are passed unchanged into every channel wrapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Hbm.Api;
using Hbm.Api.Common.Entities.Connectors;
using Hbm.Api.Common.Entities;
using Hbm.Api.QuantumX;
using Hbm.Api.QuantumX.Connectors;

using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.CommonApi.APIWrapper.QuantumX;
using Perception.CommonApi.APIWrapper.Interfaces.Enums;
using Perception.CommonApi.APIWrapper.Helpers;
using Perception.Win32;
using Perception.Win32.Helpers;
using Hbm.Api.Common.Entities.ConnectionInfos;

namespace Perception.CommonApi.APIWrapper
{
    class WConnector : IConnector
    {
        ICommonApiFacade m_facade;
        List<IChannel> m_channels;
        Connector m_connector;
        Device m_device;
        /// <summary>
        /// Only stored and returned through ActiveType; nothing in this class reads it otherwise.
        /// </summary>
        EAdditionalConnectorTypes m_type;

        public WConnector(ICommonApiFacade facade, Device device, Connector connector)
        {
            m_facade = facade;
            m_device = device;
            m_connector = connector;
            m_channels = new List<IChannel>();
        }

        public int ChannelCount
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    // Counts the API connector's channels, not the cache, which may be shorter or
                    // hold empty slots.
                    int count = m_connector.Channels.Count;
                    Logger.LogAPICall("GET: Connector.Channels.Count = ", count);
                    return count;
                }
            }
        }

        public IChannel GetChannel(int n)
        {
            using (APILockingHelper.Lock)
            {
                // A cache miss means n is past the cached list or its slot is empty; any wrapper
                // already cached at n is returned as it is, including one made by a typed getter,
                // and an n beyond the API's channels makes the Channels[n] lookup throw.
                if (n >= m_channels.Count || m_channels[n] == null)
                {
                    Hbm.Api.Common.Entities.Channels.Channel channel = m_connector.Channels[n];
                    Logger.LogAPICall("GET: Connector.Channels[] = ", n);
                    SetChannel(n, new WChannel(m_facade, m_device, channel));
                }
                return (m_channels[n]); 
            }
        }

        public IAnalogInChannel GetAnalogInChannel(int n)
        {
            using (APILockingHelper.Lock)
            {
                if (isAnalogInConnector())
                {
                    // A cached wrapper of another kind is replaced. For example, GetChannel(2)
                    // followed by GetAnalogInChannel(2) swaps the plain WChannel for an analog-in
                    // wrapper, and later GetChannel(2) calls return that analog-in wrapper.
                    if (n >= m_channels.Count || m_channels[n] == null || !(m_channels[n] is Perception.CommonApi.APIWrapper.QuantumX.WAnalogInChannel))
                    {
                        Hbm.Api.Common.Entities.Channels.Channel channel = m_connector.Channels[n];
                        Logger.LogAPICall("GET: Connector.Channels[] = ", n);
                        SetChannel(n, new Perception.CommonApi.APIWrapper.QuantumX.WAnalogInChannel(m_facade, m_device, channel));
                    }
                    return (m_channels[n] as Perception.CommonApi.APIWrapper.QuantumX.WAnalogInChannel);
                }
                else
                {
                    // After the assertion message the caller gets null, so callers must check the
                    // result.
                    percLib32.PERC_ASSERT_FAILURE_MSG("Requested an AnalogInChannel on a Connector that is not of the type AnalogIn");
                    return null;
                }
            }
        }

        public ICanChannel GetCanChannel(int n)
        {
            using (APILockingHelper.Lock)
            {
                if (isCanInConnector())
                {
                    // As in GetAnalogInChannel, a cached wrapper that is not a WCanChannel is
                    // rebuilt and overwrites the slot.
                    if (n >= m_channels.Count || m_channels[n] == null || !(m_channels[n] is Perception.CommonApi.APIWrapper.QuantumX.WCanChannel))
                    {
                        Hbm.Api.Common.Entities.Channels.Channel channel = m_connector.Channels[n];
                        Logger.LogAPICall("GET: Connector.Channels[] = ", n);
                        SetChannel(n, new Perception.CommonApi.APIWrapper.QuantumX.WCanChannel(m_facade, m_device, m_connector.Channels[n]));
                    }
                    return (m_channels[n] as Perception.CommonApi.APIWrapper.QuantumX.WCanChannel);
                }
                else
                {
                    percLib32.PERC_ASSERT_FAILURE_MSG("Requested an AnalogInChannel on a Connector that is not of the type AnalogIn");
                    return null;
                }
            }
        }

        /// <summary>
        /// Caches the wrapper at index n, replacing an earlier one; indexes not asked for yet stay empty.
        /// </summary>
        private void SetChannel(int n, IChannel channel)
        {
            // Pads with nulls up to index n. For example, with 1 cached entry and n = 3, slots 1,
            // 2 and 3 are added as null and slot 3 is then filled.
            while (m_channels.Count <= n)
                m_channels.Add(null);
            m_channels[n] = channel;
        }

        private bool isCanInConnector()
        {
            using (APILockingHelper.Lock)
            {
                // Tests the API connector's own type, so the answer does not depend on ActiveType.
                return m_connector is QuantumXCanConnector;
            }
        }

        public bool isAnalogInConnector()
        {
            using (APILockingHelper.Lock)
            {
                return m_connector is QuantumXAnalogInConnector;
            }
        }

        public Connector apiConnector
        {
            get
            {
                // Gives the underlying API connector; WDevice.AssignConnector reads it from here
                // to pass it to the device.
                using (APILockingHelper.Lock) { return m_connector; }
            }         
        }

        public EAdditionalConnectorTypes ActiveType
        {
            set { m_type = value; }
            get { return m_type; }
        }


    }
}
