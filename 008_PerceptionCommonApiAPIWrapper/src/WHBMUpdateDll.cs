/*
 * Exposes the native update library's C functions to managed callers, including callers across an
 * application domain or remoting boundary, since it derives from MarshalByRefObject. Every wrapper
 * of a native function takes the shared API lock and calls one entry point, casting an int result
 * to EQXUpdateResult. If the call throws a managed exception, such as a missing DLL or entry
 * point, it is rethrown wrapped in an ApplicationException that names the arguments. Initiate and
 * RequestCollectionImageVersion wrap the caller's callback and keep wrapper and delegate in
 * fields, so native code can call back after they return. No record of which native calls were
 * made is kept, so call order is left to the caller.
 */
using Microsoft.Win32;
using Perception.CommonApi.APIWrapper.Helpers;
using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.CommonApi.APIWrapper.Interfaces.Enums;
using Perception.CommonApi.APIWrapper.Interfaces.GenericInterfaces;
using Perception.Win32.Helpers;
using System;
using System.Runtime.InteropServices;

namespace Perception.CommonApi.APIWrapper
{
    public class WHBMUpdateDll : System.MarshalByRefObject, IHBMUpdateDll
    {
        /// <summary>
        /// Declarations only. The runtime locates and loads the DLL on the first call to one of
        /// these, so a missing file surfaces as an exception from that first call, which the public
        /// methods wrap.
        /// </summary>
        private class PInvokeFunctions
        {
            [DllImport("HBM_Update.dll")]
            public static extern int HBM_Update_Init();

            [DllImport("HBM_Update.dll")]
            public static extern int HBM_Update_Exit();

            [DllImport("HBM_Update.dll")]
            public static extern int HBM_Update_LoadCollection(string CollectionFilename);

            /// <summary>
            /// The service array is marshalled in and back out, so changes the native side makes to
            /// its elements reach the caller. The count travels separately as a pointer-sized
            /// UIntPtr because a managed array passes no length across the boundary.
            /// </summary>
            [DllImport("HBM_Update.dll")]
            public static extern int HBM_Update_ConnectDevice(Int32 DevId, string IPAddr, [In][Out] QXUpdateService[] IPServ, UIntPtr NumIPServs);

            [DllImport("HBM_Update.dll")]
            public static extern int HBM_Update_DisconnectDevice(Int32 DevId);

            [DllImport("HBM_Update.dll")]
            public static extern int HBM_Update_SetOptions(Int32 DevId, uint Options);

            [DllImport("HBM_Update.dll")]
            public static extern int HBM_Update_Initiate(HBM_Update_Status_Callback StatusCallback, uint GetInfoTimeout = 0);

            [DllImport("HBM_Update.dll")]
            public static extern void HBM_Update_RemoveProgressStatusCallback();

            [DllImport("HBM_Update.dll")]
            public static extern int HBM_Update_RequestCollectionImageVersion(HBM_Update_CollectionImageVersion_Callback CollectionImageVersionCallback, uint GetInfoTimeout = 0);

            [DllImport("HBM_Update.dll")]
            public static extern void HBM_Update_RemoveCollectionImageVersionCallback();

            /// <summary>
            /// Without I1 the runtime would marshal the return as a four-byte Win32 BOOL instead of
            /// a one-byte bool.
            /// </summary>
            [DllImport("HBM_Update.dll")]
            [return: MarshalAs(UnmanagedType.I1)]
            public static extern bool HBM_Update_IsFinished();

            /// <summary>
            /// Signatures the native side calls back through; the struct arrives by reference, and
            /// [In] keeps managed changes from being copied back.
            /// </summary>
            public delegate void HBM_Update_Status_Callback(Int32 DevId, [In] ref QXUpdateStatus pStatus);
            public delegate void HBM_Update_CollectionImageVersion_Callback(Int32 DevId, [In] ref QXUpdateVersion pVersion);
        }

        /// <summary>
        /// Adapts a caller-supplied UpdateStatusCallback to the native delegate signature. A null
        /// callback is allowed: native still gets a valid function pointer, and each notification
        /// is dropped.
        /// </summary>
        public class UpdateStatusCallbackWrapper
        {
            private UpdateStatusCallback m_callback;

            public UpdateStatusCallbackWrapper(UpdateStatusCallback callback)
            {
                m_callback = callback;
            }

            public void Callback(Int32 devId, [In] ref QXUpdateStatus pStatus)
            {
                if (m_callback != null) m_callback(devId, ref pStatus);
            }
        }

        /// <summary>
        /// Same adapter for collection image version notifications, with the same tolerance of a
        /// null callback.
        /// </summary>
        public class UpdateCollectionImageVersionCallbackWrapper
        {
            private UpdateCollectionImageVersionCallback m_callback;

            public UpdateCollectionImageVersionCallbackWrapper(UpdateCollectionImageVersionCallback callback)
            {
                m_callback = callback;
            }

            public void Callback(Int32 devId, [In] ref QXUpdateVersion pVersion)
            {
                if (m_callback != null) m_callback(devId, ref pVersion);
            }
        }
        /// <summary>
        /// Returning null gives this remoted object an unlimited lease, so a cross-domain proxy
        /// does not expire after the default lease time while an update is in progress.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }


        /// <summary>
        /// These fields keep the callback delegates reachable. The native library holds only a raw
        /// function pointer, which does not keep a delegate alive, so if these were locals the
        /// garbage collector could reclaim them and a later callback would fail.
        /// </summary>
        UpdateStatusCallbackWrapper m_StatusCallbackWrapper;
        PInvokeFunctions.HBM_Update_Status_Callback m_HBM_Update_Status_Callback;
        UpdateCollectionImageVersionCallbackWrapper m_ImageVersionCallbackWrapper;
        PInvokeFunctions.HBM_Update_CollectionImageVersion_Callback m_HBM_Update_CollectionImageVersion_Callback;

        public EQXUpdateResult Init()
        {
            using (APILockingHelper.Lock)
            {
                {
                    
                    Exception exc = null;
                    try
                    {
                        // Because the return sits inside try, the throw below runs only after the
                        // catch has stored the exception. Native error codes come back as
                        // EQXUpdateResult values, not as exceptions.
                        return (EQXUpdateResult)(PInvokeFunctions.HBM_Update_Init());
                    }

                    catch (Exception ex)
                    {
                        exc = ex;
                    }
                    throw new ApplicationException("HBM_Update_Init failed. HBM_Update.dll missing?", exc);
                }
            }            
        }

        public EQXUpdateResult Exit()
        {
            using (APILockingHelper.Lock)
            {
                {
                    Exception exc = null;
           
                    try
                    {
                        return (EQXUpdateResult)(PInvokeFunctions.HBM_Update_Exit());
                   }

                    catch (Exception ex)
                    {
                        exc = ex;
                    }
                    throw new ApplicationException("HBM_Update_Exit failed", exc);
                }
            }
         }

        public EQXUpdateResult LoadCollection(string collectionFilename)
        {
            using (APILockingHelper.Lock)
            {
                {
                    Exception exc = null;
                    try
                    {
                        return (EQXUpdateResult)(PInvokeFunctions.HBM_Update_LoadCollection(collectionFilename));
                    }
                    catch (Exception ex)
                    {
                        exc = ex;
                    }
                    throw new ApplicationException(string.Format("HBM_Update_LoadCollection failed, collectionFilename: {0}", collectionFilename), exc);
                }
            }
        }
        public EQXUpdateResult ConnectDevice(Int32 devId, string ipAddr, ref QXUpdateService[] ipServ)
        {
            using (APILockingHelper.Lock)
            {
                {
                    Exception exc = null;
                    try
                    {
                        // The length is read from the same array that is passed, so the native
                        // count always matches it; an empty array sends zero services.
                        return (EQXUpdateResult)(PInvokeFunctions.HBM_Update_ConnectDevice(devId, ipAddr, ipServ, new UIntPtr((uint)ipServ.Length)));
                    }
                    catch (Exception ex)
                    {
                        exc = ex;
                    }
                    throw new ApplicationException(string.Format("HBM_Update_ConnectDevice failed, devId: {0}, ipAddr: {1}, numIPServs: {2}", devId, ipAddr, ipServ.Length), exc);
                }
            }
        }

        public EQXUpdateResult DisconnectDevice(Int32 devId)
        {
            using (APILockingHelper.Lock)
            {
                {
                    Exception exc = null;
                    try
                    {
                        return (EQXUpdateResult)(PInvokeFunctions.HBM_Update_DisconnectDevice(devId));
                    }
                    catch (Exception ex)
                    {
                        exc = ex;
                    }
                    throw new ApplicationException(string.Format("HBM_Update_DisconnectDevice failed, devId: {0}", devId), exc);
                }
            }
        }

        public EQXUpdateResult SetOptions(Int32 devId, uint options)
        {
            using (APILockingHelper.Lock)
            {
                {
                    Exception exc = null;
                    try
                    {
                        return (EQXUpdateResult)(PInvokeFunctions.HBM_Update_SetOptions(devId, options));
                    }
                    catch (Exception ex)
                    {
                        exc = ex;
                    }

                    // Options are logged as eight hex digits; for example 10 becomes 0x0000000A.
                    throw new ApplicationException(string.Format("HBM_Update_SetOptions failed, devId: {0}, options: 0x{1:X8}", devId, options), exc);
                }
            }
        }
        public EQXUpdateResult Initiate(UpdateStatusCallback statusCallback, uint getInfoTimeout)
        {
            using (APILockingHelper.Lock)
            {
                {
                    Exception exc = null;
                    try
                    {
                        // Each call replaces the previous wrapper and delegate, so only the latest
                        // callback is kept alive, and the native side is handed that new delegate
                        // in the same call.
                        m_StatusCallbackWrapper = new UpdateStatusCallbackWrapper(statusCallback);
                        m_HBM_Update_Status_Callback = new PInvokeFunctions.HBM_Update_Status_Callback(m_StatusCallbackWrapper.Callback);
                        return (EQXUpdateResult)(PInvokeFunctions.HBM_Update_Initiate(m_HBM_Update_Status_Callback, getInfoTimeout));

                    }
                    catch (Exception ex)
                    {
                        exc = ex;
                    }
                    throw new ApplicationException(string.Format("HBM_Update_Initiate failed, getInfoTimeout: {0}", getInfoTimeout), exc);
                }
            }
        }

        public void RemoveProgressStatusCallback()
        {
            using (APILockingHelper.Lock)
            {
                {
                    Exception exc = null;
                    try
                    {
                        // Only the native registration is removed; the managed wrapper and
                        // delegate fields keep their last values.
                        PInvokeFunctions.HBM_Update_RemoveProgressStatusCallback();
                        return;

                    }
                    catch (Exception ex)
                    {
                        exc = ex;
                    }
                    throw new ApplicationException("HBM_Update_RemoveProgressStatusCallback failed", exc);
                }
            }
        }


        public EQXUpdateResult RequestCollectionImageVersion(UpdateCollectionImageVersionCallback collectionImageVersionCallback, uint getInfoTimeout)
        {
            using (APILockingHelper.Lock)
            {
                {
                    Exception exc = null;
                    try
                    {
                        m_ImageVersionCallbackWrapper = new UpdateCollectionImageVersionCallbackWrapper(collectionImageVersionCallback);
                        m_HBM_Update_CollectionImageVersion_Callback = new PInvokeFunctions.HBM_Update_CollectionImageVersion_Callback(m_ImageVersionCallbackWrapper.Callback);
                        return (EQXUpdateResult)(PInvokeFunctions.HBM_Update_RequestCollectionImageVersion(m_HBM_Update_CollectionImageVersion_Callback, getInfoTimeout));
                    }

                    catch (Exception ex)
                    {
                        exc = ex;
                    }
                    throw new ApplicationException(string.Format("HBM_Update_RequestCollectionImageVersion failed, GetInfoTimeout: {0}", getInfoTimeout), exc);
                }
            }
        }

        public void RemoveCollectionImageVersionCallback()
        {
            using (APILockingHelper.Lock)
            {
                {
                    Exception exc = null;
                    try
                    {
                        PInvokeFunctions.HBM_Update_RemoveCollectionImageVersionCallback();
                        return;

                    }
                    catch (Exception ex)
                    {
                        exc = ex;
                    }
                    throw new ApplicationException("HBM_Update_RemoveCollectionImageVersionCallback failed", exc);
                }
            }
        }

        public bool IsFinished()
        {
            using (APILockingHelper.Lock)
            {
                {
                    Exception exc = null;
                    try
                    {
                        // Takes the same lock as every other native call here, so it blocks while
                        // one of them is running.
                        return (PInvokeFunctions.HBM_Update_IsFinished());
                    }
                    catch (Exception ex)
                    {
                        exc = ex;
                    }
                    throw new ApplicationException("HBM_Update_IsFinished failed", exc);
                }
            }
        }
    }
}
