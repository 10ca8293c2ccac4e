/*
 * COM-visible mainframe driver that takes its recorder count from the device's ConnectorCount,
 * drops recorders that have no channels, and estimates network load from the recorders' sample
 * rates.
 */
using System.Runtime.InteropServices;
using Perception.Win32;
using PerceptionDriver;
using Perception.Driver.Base;
using Perception.Driver.CommonAPI;

namespace Perception.Driver.CommonAPI
{
    [ComVisible(true)]
    [ComSourceInterfaces(typeof(_IDrvCtrlMainFrameEvents))]
    [ClassInterface(ClassInterfaceType.None)]
    public class DrvQuantumMainframe_MX471 : DrvQXMainframe
    {

		public DrvQuantumMainframe_MX471(ConfigurationMonitorBase monBase, DrvQXScannedMF mf)
            : base(monBase, mf)
        { 
        }


        protected override int GetNumberOfRecorders()
        {
            // QXDevice must be set before this is called. The count follows the live connector
            // count rather than a fixed number.
            percLib32.PERC_ASSERT_ERROR(QXDevice != null, "");
            return QXDevice.ConnectorCount;
        }


        protected override DrvRecorder CreateRecorder(DrvMainframe Mainframe, int recorderIndex)
        {
            DrvQuantumRecorder_MX471 recorder = new DrvQuantumRecorder_MX471(this, recorderIndex); 
			// The recorder is built first and discarded when its ChannelCount is zero or less, so
			// the caller receives null for that index.
			if (recorder.ChannelCount <= 0) 
			{ 
				recorder = null; 
			}
			
			return recorder; 			
		}


        protected override ManagedMainframeType MainframeType
        {
            get { return ManagedMainframeType.mftMF_MX471; }
        }
    

        public override void GetNetworkLoad(out long pNetSpeed, out long pNetLoad, out long pThroughput)
        {
            pNetSpeed = 100 * 1000000; //100 Mbits
            pThroughput = 80 * 1000000; //80 Mbits

            pNetLoad = 0;

            foreach(var rec in m_Recorders)
            {
                DrvQuantumRecorder_MX471 recorder = rec as DrvQuantumRecorder_MX471;
                if(recorder != null)
                {
                    // Each MX471 recorder adds SamplesWrittenPerSecond * 128; for example, 1000
                    // samples per second adds 128000. Other entries, including nulls, add nothing.
                    pNetLoad += (recorder.SamplesWrittenPerSecond * 8 * 8 * 2);
                }
            }
        }


        /// <summary>
        /// Empty override, so no defaults are assigned for this mainframe type.
        /// </summary>
        protected override void AssignDeviceDefaults()
        {
        }
    }
}
