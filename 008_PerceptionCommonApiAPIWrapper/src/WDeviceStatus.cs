/*
 * Answers per-channel and per-connector status questions for one wrapped device. The channel and
 * connector getters fetch the device's whole status list for the given element through
 * channelStatuses or connectorStatuses. They scan that list for the first entry of the wanted
 * StatusType and cast that entry's Value to the matching interface enum. When no entry matches,
 * they return the enum cast of -1 as a not-found marker, so callers must check for it before using
 * the value. Every fetch is logged with any problems the API reports.
 */
using Hbm.Api.Common.Entities;
using Hbm.Api.Common.Entities.Statuses;
using Perception.CommonApi.APIWrapper.Helpers;
using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.CommonApi.APIWrapper.Interfaces.Enums;
using Perception.CommonApi.APIWrapper.Interfaces.GenericInterfaces;
using Hbm.Api.Common.Enums;
using System.Collections.Generic;

namespace Perception.CommonApi.APIWrapper
{
    internal class WDeviceStatus : IDeviceStatus
    {
        /// <summary>
        /// Device whose underlying API object is asked for statuses; set once in the constructor
        /// and shared by all lookups.
        /// </summary>
        WDevice m_Device;

        public WDeviceStatus(WDevice device)
        {
            m_Device = device;
        }

        public EChannelOverflowValueType getChannelOverflowStatus(IChannel channel)
        {
            // The channel must be a WChannel: any other implementation becomes null here, and the
            // apiChannel access in channelStatuses then throws. Only the first ChannelOverflow
            // entry counts; later duplicates are ignored.
            var statuses = channelStatuses(channel as WChannel);
            foreach (var status in statuses)
            {
                if (status.StatusType == StatusType.ChannelOverflow)
                {
                    return (EChannelOverflowValueType)(status as ChannelOverflowStatus).Value;
                }
            }
            return (EChannelOverflowValueType)( -1);
        }

        public EConnectorConnectedValueType getConnectorConnectedStatus(IConnector connector)
        {
            return (EConnectorConnectedValueType)(-1);
        }

        public EChannelConnectedValueType getChannelConnectedStatus(IChannel channel)
        {
            var statuses = channelStatuses(channel as WChannel);
            foreach (var status in statuses)
            {
                if (status.StatusType == StatusType.ChannelConnected)
                {
                    return (EChannelConnectedValueType)(status as ChannelConnectedStatus).Value;
                }
            }
            return (EChannelConnectedValueType)(-1);
        }

        public EConnectorParamBusyValueType getConnectorParamBusyStatus(IConnector connector)
        {
            // Same precondition for connectors: anything other than a WConnector becomes null and
            // the apiConnector access throws.
            var statuses = connectorStatuses(connector as WConnector);
            foreach (var status in statuses)
            {
                if (status.StatusType == StatusType.ConnectorParamBusy)
                {
                    return (EConnectorParamBusyValueType)(status as ConnectorParamBusyStatus).Value;
                }
            }
            return (EConnectorParamBusyValueType)(-1);
        }

        public ETedsValidationValueType getTedsValidationStatus(IChannel channel)
        {
            var statuses = channelStatuses(channel as WChannel);
            foreach (var status in statuses)
            {
                if (status.StatusType == StatusType.ChannelTeds)
                {
                    return (ETedsValidationValueType)(status as ChannelTedsStatus).Value;
                }
            }
            return (ETedsValidationValueType)(-1);
        }

        private List<DeviceStatus> connectorStatuses(WConnector connector)
        {
            List<Hbm.Api.Common.Entities.Problems.Problem> outProblems;
            // The API call runs before the log line, so a call that throws is never logged as
            // made. Reported problems are written out before the list is returned.
            var statuses=m_Device.apiDevice.GetDeviceStatusList(connector.apiConnector, out outProblems);
            Logger.LogAPICall("CALL: Device.GetDeviceStatusList() = ", "Connector:", connector.apiConnector.ShortLocationHint);
            Logger.LogProblems(outProblems);
            return statuses;
        }

        private List<DeviceStatus> channelStatuses(WChannel channel)
        {
            List<Hbm.Api.Common.Entities.Problems.Problem> outProblems;
            var statuses = m_Device.apiDevice.GetDeviceStatusList(channel.apiChannel, out outProblems);
            Logger.LogAPICall("CALL: Device.GetDeviceStatusList() = ", "Channel:", channel.apiChannel.Name);
            Logger.LogProblems(outProblems);
            return statuses;
        }
    }
}
