/*
 * COM-visible mainframe driver that creates a DrvQuantumRecorder_MX809 for every requested index
 * and reports the mftMF_MX809 type.
 */
using System.Linq;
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
    public class DrvQuantumMainframe_MX809 : DrvQXMainframe 
    {
		public DrvQuantumMainframe_MX809(ConfigurationMonitorBase monBase, DrvQXScannedMF mf)
            : base(monBase, mf)
        { 
        }

        protected override DrvRecorder CreateRecorder(DrvMainframe Mainframe, int recorderIndex)
        {
			// No channel-count check is made, so indexes without channels still get a recorder.
			return new DrvQuantumRecorder_MX809(this, recorderIndex); 
		}


        protected override ManagedMainframeType MainframeType
        {
            get { return ManagedMainframeType.mftMF_MX809; }
        }


        public override void GetNetworkLoad(out long pNetSpeed, out long pNetLoad, out long pThroughput)
        {
            // Fixed figures independent of recorders, with the same three values as the MX1609
            // driver.
            pNetSpeed = 100 * 1000000; //100 Mbits
            pNetLoad = 400 * 1000; //400 kbits from MX809 dev count to load.
            pThroughput = 80 * 1000000; //80 Mbits
        }
    }
}
