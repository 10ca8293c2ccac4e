using Perception.CommonApi.APIWrapper.Interfaces.Enums;
using System;
using System.Linq;

namespace Perception.CommonApi.APIWrapper.Interfaces.GenericInterfaces
{
    /// <summary>
    /// Firmware update engine; Init must succeed before any other call, and Exit aborts a running
    /// update and releases resources.
    /// </summary>
    public interface IHBMUpdateDll
    {
        /// <summary>
        /// initializes the update engine\n
        /// </summary>
        /// <remarks>must be called before invoking other api functions</remarks>
        /// <returns>Status</returns>
        EQXUpdateResult Init();

        /// <summary>
        /// exits the update engine
        /// </summary>
        /// <remarks>calls abort() implicitly and cleans up any resources</remarks>
        /// <returns>Status</returns>
        EQXUpdateResult Exit();

        /// <summary>
        /// loads an update collection
        /// </summary>
        /// <param name="collectionFilename">name of the collection file to load</param>
        /// <returns>Status</returns>
        EQXUpdateResult LoadCollection(string collectionFilename);

        /// <summary>
        /// connects device specified by devId to service of ipAddr.
        /// </summary>
        /// <param name="devId">device ID (currently only devId = 0 supported!)</param>
        /// <param name="ipAddr">the device IPv4 address as string e.g. 172.27.35.29</param>
        /// <param name="ipServ">null terminated array of QXUpdateServices[] (basically a Service string e.g utrfw and port e.g. 1501 )</param>
        /// <returns>Status</returns>
        EQXUpdateResult ConnectDevice(int devId, string ipAddr, ref QXUpdateService[] ipServ);

        /// <summary>
        /// discconnects device specified by devId
        /// </summary>
        /// <param name="devId">device ID</param>
        /// <returns>status code, see QXUpdateResult</returns>
        EQXUpdateResult DisconnectDevice(int devId);

        /// <summary>
        /// sets update options
        /// </summary>
        /// <param name="devId">device ID (currently only devId = 0 supported!)</param>
        /// <param name="options">option flags, one or combination of those defined in QXUpdateOptions</param>
        /// <returns>Status</returns>
        EQXUpdateResult SetOptions(int devId, UInt32 options);

        /// <summary>
        /// starts the update
        /// </summary>
        /// <param name="statusCallback">the status callback function</param>
        /// <returns>Status</returns>
        /// <remarks> note that update is a non blocking operation</remarks>
        EQXUpdateResult Initiate(UpdateStatusCallback statusCallback, UInt32 getInfoTimeout = 0);

        /// <summary>
        /// removes the progress status  callback
        /// </summary>
        void RemoveProgressStatusCallback();

        /// <summary>
        /// asks connected devices for their firmware version and compares it with the version from loaded update collection
        /// </summary>
        /// <param name="collectionImageVersionCallback">QX calls your callback several times until all connections are processed (success, connection refused, connection timeout)</param>
        /// <returns>Status (success means, the version check is processed and the callback is called, means process can take a little time until done)</returns>
        EQXUpdateResult RequestCollectionImageVersion(UpdateCollectionImageVersionCallback collectionImageVersionCallback, UInt32 getInfoTimeout = 0);

        /// <summary>
        /// removes the collection callback
        /// </summary>
        void RemoveCollectionImageVersionCallback();

        /// <summary>
        /// checks if the Firmware Update is finished
        /// </summary>
        /// <returns>Success = true, Failure = false</returns>
        bool IsFinished();
    }
}
