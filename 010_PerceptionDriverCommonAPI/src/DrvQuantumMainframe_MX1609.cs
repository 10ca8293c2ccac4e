/*
 * COM-visible mainframe driver that creates a DrvQuantumRecorder_MX1609 for every requested index
 * without checking channel counts, and reports fixed network figures.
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
    public class DrvQuantumMainframe_MX1609 : DrvQXMainframe 
    {
		public DrvQuantumMainframe_MX1609(ConfigurationMonitorBase monBase, DrvQXScannedMF mf)
            : base(monBase, mf)
        { 
        }


        protected override DrvRecorder CreateRecorder(DrvMainframe Mainframe, int recorderIndex)
        {
			// No ChannelCount test here, so every index gets a recorder object.
			return new DrvQuantumRecorder_MX1609(this, recorderIndex); 
		}


        protected override ManagedMainframeType MainframeType
        {
            get { return ManagedMainframeType.mftMF_MX809; }
        }


        public override void GetNetworkLoad(out long pNetSpeed, out long pNetLoad, out long pThroughput)
        {
            // All three outputs are constants in bits per second and do not depend on how many
            // recorders exist or what they record.
            pNetSpeed = 100 * 1000000; //100 Mbits
            pNetLoad = 400 * 1000; //400 kbits
            pThroughput = 80 * 1000000; //80 Mbits
        }
    }
}
