/*
 * Discovers devices through the facade and wraps each supported one for the rest of the wrapper.
 * Scan runs entirely under the shared API lock. It keeps only QuantumX devices, as WQXDevice
 * instances that share the same facade, and logs any other device as not implemented instead of
 * failing.
 */
using System;
using System.Collections.Generic;

using Hbm.Api.Common.Entities;
using Hbm.Api.QuantumX;

using Perception.CommonApi.APIWrapper.Helpers;
using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.CommonApi.APIWrapper.Interfaces.Enums;
using Perception.CommonApi.APIWrapper.Interfaces.GenericInterfaces;
using Perception.CommonApi.APIWrapper.QuantumX;
using Perception.Win32.Helpers;


namespace Perception.CommonApi.APIWrapper
{
    internal class WEnvironment
    {
        private ICommonApiFacade _facade;

        public WEnvironment(ICommonApiFacade facade)
        {
            _facade = facade;
        }

        public List<IDevice> Scan()
        {
            using (APILockingHelper.Lock)
            {
                // Created before the try, so that if the facade throws midway the devices already
                // wrapped are still returned; a failed scan is logged and gives a partial or empty
                // list instead of an exception.
                var outDevices = new List<IDevice>();
                try
                {
                    var scannedDevices = _facade.Scan();
                    foreach (var device in scannedDevices)
                    {
                        if (device is QuantumXDevice)
                        {
                            outDevices.Add(new WQXDevice(_facade, device));
                        }
                        else
                        {
                            Logger.LogException(new NotImplementedException());
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                }
                return outDevices;
            }
        }
    }
}
