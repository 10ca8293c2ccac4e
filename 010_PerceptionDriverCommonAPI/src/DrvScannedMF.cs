using System;
using Perception.Driver.Base;
using Perception.CommonApi.APIWrapper.Interfaces;
using System.Xml;

namespace Perception.Driver.CommonAPI
{
    /// <summary>
    /// Common base for every scanned mainframe driver. It exposes scan-result fields and builds the
    /// mainframe XML description.
    /// </summary>
    public abstract class DrvScannedMF : ScannedMFBase
    {
        protected IDevice m_device;
        private int m_NumberOfRecorders;

        public abstract Boolean Supported { get; }

        protected abstract int GetNumberOfRecorders();

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="device"></param>
	    public DrvScannedMF(IDevice device)          
		{
            m_device = device;
            // This is a virtual call from the constructor. It runs the derived override before the
            // derived constructor body, so the override must depend only on state that already
            // exists.
            m_NumberOfRecorders = GetNumberOfRecorders();
		}

        /// <summary>
        /// gets the device model type as a string. 
        /// </summary>
        public override String ModuleType
        {
            get { return m_device.ModuleType; }
        }


        /// <summary>
        /// gets the friendly name for the mainframe
        /// </summary>
        public override String Name
        {
            get { return m_device.Name; }
        }


        /// <summary>
        /// Gets the IP address of the scanned mainframe
        /// </summary>
        public override String IPAddress
        {
            get { return m_device.IpAddress; }
        }


        /// <summary>
        /// gets the IP port number on the scanned mainframe.
        /// </summary>
        public override Int32 IPPort
        {
            get { return m_device.Port; }
        }


        /// <summary>
        /// gets the IP subnet mask address for the scanned mainframe.
        /// </summary>
        public override String SubNetMask
        {
            get { return m_device.SubNetMask; }
        }


        /// <summary>
        /// Gets the IP gateway address for the scanned mainframe.
        /// </summary>
        public override String GatewayIPAddress
        {
            get { return m_device.GateWay; }
        }


        /// <summary>
        /// Indiciates whether this mainframe is using dynamic (DHCP) IP peforma. 
        /// </summary>
        public override Boolean UsesDHCP
        {
            // The base always reports a static address. Derived classes read the real flag from
            // the device.
            get { return false; }
        }


        /// <summary>
        /// gets the serial number of the scanned mainframe. 
        /// </summary>
        public override String SerialNumber
        {
            get { return m_device.SerialNumber; }
        }


        /// <summary>
        /// gets the MAC address of the scanned mainframe. 
        /// </summary>
        public override String MACaddress
        {
            get { return m_device.MacAddress; }
        }


        /// <summary>
        /// gets the firmware version on the scanned mainframe. 
        /// </summary>
        public override String FirmwareVersion
        {
            get { return m_device.FirmwareVersion; }
        }


        public override int NumberOfRecorders
        {
            get { return m_NumberOfRecorders; }
        }

        /// <summary>
        /// Gets an XML representation of this object. 
        /// </summary>
        public override string GetConnectionXML(string driverID)
        {
            return XMLHelper.GetConnectionXML(m_device, driverID);
        }

        /// <summary>
        /// Gets an XML representation of the mainframe configuration.
        /// </summary>
        public override String GetMainframeXML()
        {
            XmlDocument doc = new XmlDocument();

            //create a Root Element
            XmlNode RootEl = doc.CreateElement("Configuration");
            //attach the Root Node to the document
            doc.AppendChild(RootEl);

            //create a node representing a mainframe
            XmlNode MFEl = doc.CreateElement("MainFrame");
            RootEl.AppendChild(MFEl);

            //create elements for the properties of a mainframe and initialize them with the appropriate values.
            XmlNode PropEl = doc.CreateElement("PhysicalName");
            PropEl.InnerText = Name;
            MFEl.AppendChild(PropEl);

            PropEl = doc.CreateElement("SerialNumber");
            PropEl.InnerText = SerialNumber;
            MFEl.AppendChild(PropEl);

            PropEl = doc.CreateElement("Type");
            PropEl.InnerText = this.ModuleType;
            MFEl.AppendChild(PropEl);

            PropEl = doc.CreateElement("MacAddress");
            PropEl.InnerText = MACaddress;
            MFEl.AppendChild(PropEl);

            PropEl = doc.CreateElement("IPAddress");
            PropEl.InnerText = IPAddress;
            MFEl.AppendChild(PropEl);

            PropEl = doc.CreateElement("Port");
            PropEl.InnerText = IPPort.ToString();
            MFEl.AppendChild(PropEl);

            PropEl = doc.CreateElement("IPMask");
            PropEl.InnerText = SubNetMask;
            MFEl.AppendChild(PropEl);

            PropEl = doc.CreateElement("AddressResolveMethod");
            // Turns the DHCP flag into the text that the reader of this XML expects for the
            // address method.
            PropEl.InnerText = ScannedMFBase.ConvertAddressResolveMethod(UsesDHCP);
            MFEl.AppendChild(PropEl);

            XmlNode Options = doc.CreateElement("Options");
            Options.InnerText = "";
            MFEl.AppendChild(Options);
            const string PAUSE = "Pause";
            PropEl = doc.CreateElement(PAUSE);
            if (SupportsPreviewModeOption)
            {
                PropEl.InnerText = "1";
            }
            else
            {
                PropEl.InnerText = "0";
            }
            Options.AppendChild(PropEl);

            const string SUBSCRIPTIONS = "Subscriptions";
            PropEl = doc.CreateElement(SUBSCRIPTIONS);
            if (SupportsSubscriptionsOption)
            {
                PropEl.InnerText = "1";
            }
            else
            {
                PropEl.InnerText = "0";
            }
            Options.AppendChild(PropEl);

            const string CONNECTION = "Connection";
            PropEl = doc.CreateElement(CONNECTION);
            if (SupportsConnectionOption)
            {
                PropEl.InnerText = "1";
            }
            else
            {
                PropEl.InnerText = "0";
            }
            Options.AppendChild(PropEl);

            PropEl = doc.CreateElement("Reboot");
            if (SupportsMainframeRebootOption)
            {
                PropEl.InnerText = "1";
            }
            else
            {
                PropEl.InnerText = "0";
            }
            Options.AppendChild(PropEl);

            PropEl = doc.CreateElement("FirmwareVersion");
            PropEl.InnerText = FirmwareVersion;
            MFEl.AppendChild(PropEl);

            PropEl = doc.CreateElement("RecorderCount");
            PropEl.InnerText = NumberOfRecorders.ToString();
            MFEl.AppendChild(PropEl);

            return doc.OuterXml;
        }

        protected virtual bool SupportsPreviewModeOption
        {
            get { return true; }
        }
        protected virtual bool SupportsSubscriptionsOption
        {
            get { return true; }
        }

        protected virtual bool SupportsConnectionOption
        {
            get { return true; }
        }

        protected virtual bool SupportsMainframeRebootOption
        {
            get { return false; } //IQMX does not support this.
        }

        public override Boolean IsConnectable
        {
            get { return true; }
        }


        public override bool IsConnectedStatus
        {
            get { return m_device.IsConnected; }
        }


        public override bool Connect()
        {
            bool success = m_device.Connect();

            if (success) 
            {
                base.SetConnected(true);
            }

            return success;
        }


        public override void Disconnect()
        {
            m_device.Disconnect();
            base.SetConnected(false);
        }


        public override bool Reboot(bool bCold)
        {
            // Reboot and network changes are not available on the base type, and both calls report
            // failure.
            return false;
        }


        public override bool ChangeNetworkSettings(bool bUseDHCP, string newIPAddress, string newSubnetMask)
        {
            return false;
        }


        /// <summary>
        /// satart the identify process. The PERC LED will and any attached recorders
        /// will flash at a predetermined rate.
        /// </summary>
        public override void StartIdentification() 
        {
        }


        /// <summary>
        /// end the identify process. Any LED's being flashed as a result of the 
        /// StartIdentification method will be reset to their default state.
        /// </summary>
        public override void EndIdentification()
        {
        }

        #region Times Base
        public string UUID
        {
            get { return m_device.UUID; }
        }


        public int ConnectorCount
        {
            get { return m_device.ConnectorCount; }
        }


        public virtual SupportedFlag PTPCapability
        {
            get { return SupportedFlag.NotSupported; }
            // Setter with no body. Assignments have no effect, and the getter always reports not
            // supported.
            internal set { }
        }

        #endregion

        public virtual IDevice Device
        {
            get
            {
                return m_device;
            }
        }


        /// <summary>
        /// Returns null when there is no device or no connector list. An index out of range still
        /// throws from the indexer.
        /// </summary>
        public IConnector GetConnector(int index)
        {
            if(m_device == null)
            {
                return null;
            }

            if (m_device.Connectors == null)
            {
                return null;
            }

            return m_device.Connectors[index];
        }
    }
}
