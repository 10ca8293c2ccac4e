/*
 * COM-visible mainframe driver for the generic type. It builds a DrvQuantumRecorder_Generic only
 * for connector indexes that have channels, and it reports mftMF_Generic.
 */
using System.Runtime.InteropServices;
using Perception.Win32;
using Perception.CommonApi.APIWrapper;
using Perception.Common;
using Perception.CommonApi.APIWrapper.Interfaces;

using PerceptionDriver;
using Perception.Driver.Base;
using Perception.Driver.CommonAPI;

namespace Perception.Driver.CommonAPI
{
    [ComVisible(true)]
    [ComSourceInterfaces(typeof(_IDrvCtrlMainFrameEvents))]
    [ClassInterface(ClassInterfaceType.None)] 
    public class DrvQuantumMainframe_Generic : DrvQXMainframe 
    {
		public DrvQuantumMainframe_Generic(ConfigurationMonitorBase monBase, DrvQXScannedMF mf)
            : base(monBase, mf)
        { 
        }


        protected override DrvRecorder CreateRecorder(DrvMainframe Mainframe, int recorderIndex)
        {
            // A connector with zero or fewer channels yields null instead of a recorder object.
            if (Device.Connectors[recorderIndex].ChannelCount <= 0)
			    return null; //This is a normal condition and not an error.
			
			return new DrvQuantumRecorder_Generic(this, recorderIndex); 
		}


        protected override ManagedMainframeType MainframeType
        {
            get { return ManagedMainframeType.mftMF_Generic; }
        }
    }
}
