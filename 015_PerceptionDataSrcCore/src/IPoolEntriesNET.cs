/*
 * Managed COM interop declaration of a dual, dispatchable collection of pool entries, bound to the
 * COM interface by its GUID. Each member is marked InternalCall, so the runtime forwards calls to
 * the COM object instead of running managed code. Entries can be looked up by name or position,
 * listed by specifier and type, or resolved straight to their data source.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using RecordingInterface;
using DataSrcManager;

namespace Perception.DataSrc.Core
{
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    [Guid("8098371E-98AD-025D-BEF3-21B9A51D6B3E")]
    internal interface IPoolEntriesNET : IEnumerable
    {
        /// <summary>
        /// DispId -4 is the standard COM enumerator dispatch id, which lets foreach over this
        /// IEnumerable reach the COM object's enumerator.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(
           System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [TypeLibFunc((short) 65)]
        [DispId(-4)]
        IEnumerator GetEnumerator();

        /// <summary>
        /// The index is typed as object, so either a string name or a numeric position can be
        /// passed, both marshaled as a VARIANT.
        /// </summary>
        [DispId(0)]
        IPoolEntry this[object NameOrIndex]
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(
                System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(1)]
        int Count
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(
                System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(1)]
            get;
        }

        /// <summary>
        /// Names come back as a SAFEARRAY of BSTR, which surfaces here as an untyped Array of
        /// strings.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(
            System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(2)]
        void GetNames([In] [MarshalAs(UnmanagedType.BStr)] string Specifier, [In] PoolEntryType EntryType, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_BSTR)] out Array Names);

        [System.Runtime.CompilerServices.MethodImplAttribute(
            System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(3)]
        void GetDataSource([In] [MarshalAs(UnmanagedType.Struct)] object NameOrIndex, [MarshalAs(UnmanagedType.Interface)] out IDataSrc DataSource);

        [System.Runtime.CompilerServices.MethodImplAttribute(
            System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(4)]
        bool EntryExists([In] [MarshalAs(UnmanagedType.BStr)] string EntryName);

        /// <summary>
        /// Paired by name with EndDeferUpdates; any deferral happens inside the COM object, not
        /// here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(
            System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(5)]
        void BeginDeferUpdates();

        [System.Runtime.CompilerServices.MethodImplAttribute(
            System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(6)]
        void EndDeferUpdates();
    }
}
