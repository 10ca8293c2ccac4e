/*
 * Wraps a library Device that has no more specific wrapper. It passes the facade and device to
 * WDevice and adds no behavior of its own.
 */
using Perception.CommonApi.APIWrapper.Interfaces;
using Hbm.Api.Common.Entities.Channels;
using Hbm.Api.Common.Entities;

namespace Perception.CommonApi.APIWrapper.Generic
{
    /// <summary>
    /// Wraps Generic devices
    /// </summary>
    internal class WGenericDevice : WDevice
    {
        public WGenericDevice(ICommonApiFacade facade, Device device)
            : base(facade, device)
        {
        }
    }
}
