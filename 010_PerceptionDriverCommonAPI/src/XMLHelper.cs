using Perception.CommonApi.APIWrapper.Interfaces;
using System;
using System.Xml;


using Perception.Win32;

namespace Perception.Driver.CommonAPI
{
    /// <summary>
    /// The element names below form the XML layout shared by the builders and the readers. Every
    /// lookup uses a "//" descendant search, so a name is matched at any depth, and renaming one
    /// breaks documents that are already stored.
    /// </summary>
    internal class XMLHelper
    {
        private const string m_strXPathPrefix = "//";

        private const string m_strMainframeType = "MainframeType";
        private const string m_strAddress = "Address";
        private const string m_strSubnet = "SubNet";
        private const string m_strDriverID = "DriverID";
        private const string m_strUUID = "UUID";
        private const string m_strPort = "Port";
        private const string m_strNetName = "NetworkName";

        private const string m_strIsSimulated = "IsSimulated";
        private const string m_strRecorder = "Recorder";
        private const string m_strChannel = "Channel";
        private const string m_strRecorderIndex = "RecorderIndex";
        private const string m_strChannelIndex = "ChannelIndex";
        private const string m_strRecorderConfig = "RecorderConfig";
        private const string m_strChannelIsolation = "IsolationType";

        /// <summary>
        /// Creates the connection XML from the provided device and driverID.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="DriverID"></param>
        /// <returns></returns>
        internal static string GetConnectionXML(IDevice device, string DriverID)
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlNode connectionElement = xmlDoc.CreateElement("ConnectArguments");
            xmlDoc.AppendChild(connectionElement);

            // The element order here sets the order written into the connection document. The
            // readers find each element by name, so they do not depend on this order.
            AddElement(xmlDoc, connectionElement, m_strMainframeType, device.ModuleType);
            AddElement(xmlDoc, connectionElement, m_strAddress, device.IpAddress);
            // Port is written with the current culture's ToString. Any other value that is not a
            // string also goes straight into InnerText, so a null there leaves that element empty.
            AddElement(xmlDoc, connectionElement, m_strPort, device.Port.ToString());
            AddElement(xmlDoc, connectionElement, m_strSubnet, device.SubNetMask);
            AddElement(xmlDoc, connectionElement, m_strDriverID, DriverID);
            AddElement(xmlDoc, connectionElement, m_strUUID, device.UUID);
            AddElement(xmlDoc, connectionElement, m_strNetName, device.Name);

            return xmlDoc.OuterXml;
        }
        private static bool IsXml(string XML)
        {
            //No whitespace
            if (!string.IsNullOrEmpty(XML) && XML.Trim().StartsWith("<"))
            { return true; }
            return false;
        }

        internal static string GetMainframeNameFromXML(string XML)
        {
            // A null, empty or non-XML string returns an empty name without going through LoadXml,
            // so it reaches neither the catch nor the assert.
            if (!IsXml(XML)) { return string.Empty; }

            XmlDocument xmlDoc = new XmlDocument();
            try
            {
                xmlDoc.LoadXml(XML);
                // When there is more than one NetworkName element, the first one in document order
                // wins.
                var node = xmlDoc.SelectSingleNode(m_strXPathPrefix + m_strNetName);
                if (node != null)
                {
                    return node.InnerText;
                }
            }
#pragma warning disable CA1031 // Do not catch general exception types
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
#pragma warning restore CA1031 // Do not catch general exception types

            return string.Empty;
        }

        /// <summary>
        /// A MAC address such as 00-09-E5-00-00-04 (or 00:09:e5:00:00:04) as the UUID 0009E5000004.
        /// </summary>
        internal static bool ConvertMACtoUUID(string MAC, out string UUID)
        {
            UUID = string.Empty;
            string digits = (MAC ?? string.Empty).Replace("-", string.Empty).Replace(":", string.Empty).ToUpperInvariant();
            if (digits.Length != 12 || !System.Text.RegularExpressions.Regex.IsMatch(digits, "^[0-9A-F]{12}$"))
                return false;
            UUID = digits;
            return true;
        }

        /// <summary>
        /// Returns a bool indicating if we successfully parsed the ip address and and the UUID from the provided XML.
        /// This method will return failure immediately if not provided valid XML.
        /// </summary>
        /// <param name="XML"></param>
        /// <param name="Address"></param>
        /// <param name="UUID"></param>
        /// <returns></returns>
        internal static bool GetAddressFromXML(string XML, out string Address, out string UUID)
        {
            Address = string.Empty;
            UUID = string.Empty;

            XmlDocument xmlDoc = new XmlDocument();
            try
            {
                // There is no IsXml check before this load, so a null, empty or non-XML string
                // throws XmlException. That returns false without raising the assert.
                xmlDoc.LoadXml(XML);
                Address = GetNodeInnerText(xmlDoc, m_strAddress);
                UUID = GetNodeInnerText(xmlDoc, m_strUUID);
                // The result is still true when Address or UUID is missing; the missing value
                // simply stays empty.
                return true;
            }
            catch (XmlException)
            {
                //If its not XML we cant extract it
                return false;
            }
#pragma warning disable CA1031 // Do not catch general exception types
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
#pragma warning restore CA1031 // Do not catch general exception types
            return false;
        }

        /// <summary>
        /// Extracts and returns the mainframe type string from the given xml. Returns string.Empty if it can't be found.
        /// </summary>
        /// <param name="XML"></param>
        /// <returns></returns>
        internal static string GetMainframeTypeFromXML(string XML)
        {
            XmlDocument xmlDoc = new XmlDocument();
            try
            {
                xmlDoc.LoadXml(XML);
                return GetNodeInnerText(xmlDoc, m_strMainframeType);
            }
#pragma warning disable CA1031 // Do not catch general exception types
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
#pragma warning restore CA1031 // Do not catch general exception types
            return string.Empty;
        }

        /// <summary>
        /// Returns the text of the first element with this name anywhere in the document, or an
        /// empty string when there is none.
        /// </summary>
        private static string GetNodeInnerText(XmlDocument xmlDoc, string nodeName)
        {
            string strNodeValue = string.Empty;
            XmlNode theNode = xmlDoc.SelectSingleNode(m_strXPathPrefix + nodeName);
            if (theNode != null) strNodeValue = theNode.InnerText;
            return strNodeValue;
        }

        private static void AddElement(XmlDocument xmlDoc, XmlNode nodeDocumentElement, string strElementName, string strElementValue)
        {
            var theNode = xmlDoc.CreateElement(strElementName);
            theNode.InnerText = strElementValue;
            nodeDocumentElement.AppendChild(theNode);
        }
        
        /// <summary>
        /// XML is overwritten only on success. If the load or any later step throws, the caller's
        /// string is left exactly as it was passed in.
        /// </summary>
        internal static void AddRecorderChannel(ref string XML, int ChannelIndex, int RecorderIndex)
        {
            //Create xml doc from input XML
            XmlDocument xmlDoc = new XmlDocument();
            try
            {
                xmlDoc.LoadXml(XML);

                //// check if this channelIndex already exists
                var currentRecorderForChannel = GetChannelRecorderIndexIfExists(xmlDoc, ChannelIndex);

                // A channel that already sits under the requested recorder is left alone, so
                // calling this twice with the same arguments adds no second entry.
                if (currentRecorderForChannel == RecorderIndex)
                {
                    //Already in the correct recorder
                    return;
                }
                else if (currentRecorderForChannel != -1)
                {
                    //Exists in a different recorder, remove it
                    RemoveExistingChannelNode(xmlDoc, ChannelIndex);
                }
                //else do nothing, its not in the XML
                XmlNode recorderNode = GetRecorderNode(xmlDoc, RecorderIndex, true);

                AddChannelNode(xmlDoc, recorderNode, ChannelIndex);

                //For a specifc recorder index, add this channel under it in a recorder node
                XML = xmlDoc.OuterXml;
            }
#pragma warning disable CA1031 // Do not catch general exception types
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
#pragma warning restore CA1031 // Do not catch general exception types
        }

        internal static string GetChannelConfigXML(DrvQXChannel channel, int NestingDepth)
        {
            XmlDocument xmlDoc_out = new XmlDocument();
            //// Create and Add Document node
            XmlNode document = xmlDoc_out.CreateElement("Document");
            xmlDoc_out.AppendChild(document);
            //// Create and Add Channel config node
            XmlNode channelConfig = xmlDoc_out.CreateElement(m_strChannel);
            document.AppendChild(channelConfig);
            //// Set isolation type element
            XmlNode channelIsolation = xmlDoc_out.CreateElement(m_strChannelIsolation);
            // Isolation is written as its integer enum value, not as its name.
            channelIsolation.InnerText = System.Xml.XmlConvert.ToString((int)channel.Isolation);
            channelConfig.AppendChild(channelIsolation);

            return xmlDoc_out.OuterXml;

        }

        /// <summary>
        /// Returns the recorder index for the given (1-based) channel from the provided XML.
        /// Returns 1 if it can't be found.
        /// </summary>
        /// <param name="XML"></param>
        /// <param name="ChannelIndex"></param>
        /// <returns></returns>
        internal static int GetRecorderIndexForChannel(string XML, int ChannelIndex)
        {
            // An unreadable or missing document, or a channel that is not listed, falls back to
            // recorder 1. A stored recorder index below 1 also falls back to 1.
            if (!IsXml(XML)) { return 1; }

            XmlDocument xmlDoc = new XmlDocument();
            try
            {
                xmlDoc.LoadXml(XML);
                // ChannelIndex is taken as one-based here, and the stored ChannelIndex element is
                // compared after subtracting one.
                int nRecorderIndex = GetChannelRecorderIndexIfExists(xmlDoc, ChannelIndex - 1);
                if (nRecorderIndex >= 1)
                {
                    return nRecorderIndex;
                }
            }
#pragma warning disable CA1031 // Do not catch general exception types
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
#pragma warning restore CA1031 // Do not catch general exception types
            return 1;
        }

        private static void AddChannelNode(XmlDocument xmlDoc, XmlNode recorderNode, int ChannelIndex)
        {
            XmlNode channelNode = xmlDoc.CreateElement(m_strChannel);
            recorderNode.AppendChild(channelNode);

            XmlNode channelIdx = xmlDoc.CreateElement(m_strChannelIndex);
            channelIdx.InnerText = System.Xml.XmlConvert.ToString(ChannelIndex);
            channelNode.AppendChild(channelIdx);
        }

        /// <summary>
        /// Returns the recorder Index for a given channel if it exists in the given XMLDocument. 
        /// Returns -1 if it can't be found.
        /// </summary>
        /// <param name="xmlDoc"></param>
        /// <param name="ChannelIndex"></param>
        /// <returns></returns>
        private static int GetChannelRecorderIndexIfExists(XmlDocument xmlDoc, int ChannelIndex)
        {
            try
            {
                XmlNode channelNode = null;
                // Find the element with the given InnerText
                XmlNodeList nodes = xmlDoc.SelectNodes(m_strXPathPrefix + m_strChannelIndex);
                // When several entries hold this channel index, the loop keeps the last match in
                // document order.
                foreach (XmlNode node in nodes)
                {
                    int nParsed = -1;
                    if (Int32.TryParse(node.InnerText, out nParsed)) //if we cant exract it just jump
                    {
                        if (nParsed == ChannelIndex)
                        {
                            // Get its parent node
                            channelNode = node.ParentNode; //Channel node
                        }
                    }
                }

                if (channelNode == null)
                { return -1; }

                // Get the channel node's parent
                XmlNode recorderNode = channelNode.ParentNode;

                if (recorderNode == null)
                { return -1; }
                //// Find the recorder index of the parent node
                XmlNode recorderIndex = recorderNode.SelectSingleNode(m_strRecorderIndex);

                if (recorderIndex == null) { return -1; }

                // Non-numeric recorder text makes XmlConvert throw. The catch below then reports
                // it and returns -1, just as if the channel had not been found.
                return System.Xml.XmlConvert.ToInt32(recorderIndex.InnerText);
            }
            catch (Exception ex)
            {
                Perception.Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                return -1;
            }
        }

        private static void RemoveExistingChannelNode(XmlDocument xmlDoc, int ChannelIndex)
        {
            XmlNode channelNode = null;
            // Find the element with the given InnerText
            XmlNodeList nodes = xmlDoc.SelectNodes(m_strXPathPrefix + m_strChannelIndex);
            // Only the last matching channel node is removed, so duplicate entries for the same
            // index would survive this.
            foreach (XmlNode node in nodes)
            {
                int nParsed = -1;
                if (Int32.TryParse(node.InnerText, out nParsed)) //if we cant exract it just jump
                {
                    if (nParsed == ChannelIndex)
                    {
                        // Get its parent node
                        channelNode = node.ParentNode; //Channel node
                    }
                }
            }

            if (channelNode == null)
            { return; }
            //// get the channelNode parent node
            XmlNode recorderNode = channelNode.ParentNode;
            if (recorderNode == null)
            { return; }
            ////remove the channel node from the recorder node
            recorderNode.RemoveChild(channelNode);

        }

        //Gets or creates the specific RecorderIndex requested, and returns the recorder node
        private static XmlNode GetRecorderNode(XmlDocument xmlDoc, int RecorderIndex, bool CreateIfNotExists = true)
        {
            //// check if we got the recorder node already created
            XmlNode recorderNode = null;
            // Find the element with the given InnerText
            XmlNodeList nodes = xmlDoc.SelectNodes(m_strXPathPrefix + m_strRecorderIndex);
            // When several recorders share this index, the last one in document order is used.
            foreach (XmlNode node in nodes)
            {
                int nParsed = -1;
                if (Int32.TryParse(node.InnerText, out nParsed)) //if we cant exract it just jump
                {
                    if (nParsed == RecorderIndex)
                    {
                        recorderNode = node.ParentNode;
                    }
                }

            }

            //If it got the mentioned recorder node, return
            if (recorderNode == null & CreateIfNotExists) //if still not found add recorder node
            {
                XmlNode recNode = GetRecorderConfigNode(xmlDoc, true);
                if (recNode != null)
                {
                    recorderNode = xmlDoc.CreateElement(m_strRecorder);
                    recNode.AppendChild(recorderNode);
                    //// add the recorder index element
                    XmlNode recorderIndex = xmlDoc.CreateElement(m_strRecorderIndex);
                    recorderIndex.InnerText = System.Xml.XmlConvert.ToString(RecorderIndex);
                    recorderNode.AppendChild(recorderIndex);
                }
                else
                { return null; }
            }

            return recorderNode;
        }

        private static XmlNode GetRecorderConfigNode(XmlDocument xmlDoc, bool CreateIfNotExists = true)
        {
            //// check if we got the recorder config node under the root element
            var node = xmlDoc.DocumentElement.SelectSingleNode(m_strRecorderConfig);

            if (node == null & CreateIfNotExists)
            {
                //need to create it, adding a new recorder config node
                node = xmlDoc.CreateElement(m_strRecorderConfig);
                xmlDoc.DocumentElement.AppendChild(node);
            }

            //return, it can be null
            return node;
        }
    }
}
