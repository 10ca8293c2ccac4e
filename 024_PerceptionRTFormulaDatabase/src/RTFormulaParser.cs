/*
 * Converts an RTFormula to and from its storage text. Serializing writes an XML document with an
 * RTFormula root and one child element per property, skipping the EtherCAT object id, CAN message
 * id and start bit when they have no value. Reading tries three formats newest first: the XML
 * layout written here, an XmlFormatter stream, then a plain "Name=Expression" line. The first
 * format that yields a formula wins, and every failure is swallowed and turns into null.
 * SetFormulaByStorageText joins both directions, copying a freshly read formula into an existing
 * one only when the text differs from what the formula would write now.
 */
namespace Perception.RTFormulaDatabase
{
	using System;
	using System.Drawing;
	using System.IO;
	using System.Xml;

	using Perception.ILO.Engine;

	public class RTFormulaParser
	{
		#region Tag Names Storage

		/// <summary>
		/// Element names are shared by the writer and the XML reader; renaming one stops text
		/// stored under the old name from being read back.
		/// </summary>
		public const string TAG_RTFORMULA = "RTFormula";

		public const string TAG_NAME = "Name";
		public const string TAG_DESCRIPTION = "Description";
		public const string TAG_FORMULA = "Formula";
		public const string TAG_UNITS = "Units";
		public const string TAG_RESULT_TYPE = "ResultType";

		public const string TAG_PRIMARYCOLOR = "PrimaryColor";

		public const string TAG_PUBLISH_FIELDBUS = "PublishToFieldBus";
		public const string TAG_PUBLISH_ETHERCAT = "PublishToEtherCAT";
		public const string TAG_STORAGE_ENABLED = "StorageEnabled";
		public const string TAG_UPPERVALUE = "UpperValue";
		public const string TAG_LOWERVALUE = "LowerValue";
		public const string TAG_RANGEMULTIPLIER = "RangeMultiplier";
		public const string TAG_RANGEOFFSET = "RangeOffset";
		/// <summary>
		/// Read only as a fallback when TAG_ETHERCAT_OBJECTID is absent; SerializeFormula does not
		/// write it.
		/// </summary>
		public const string TAG_ETHERCAT_INDEX_OLD = "EtherCATIndex";
		public const string TAG_ETHERCAT_OBJECTID = "EtherCATOneBasedObjectID";
		// XPath Identifers
		public const string XPATH_PREFIX = "//";

		public const string TAG_PUBLISH_TO_CAN = "PublishToCAN";
		public const string TAG_CAN_BUS_ID = "CANBusID";
		public const string TAG_CAN_MESSAGE_ID = "CANMessageID";
		public const string TAG_CAN_MESSAGE_STARTBIT = "CANMessageStartBit";
		public const string TAG_CAN_MESSAGE_NR_OF_BITS = "CANMessageNrOfBits";
		public const string TAG_CAN_MESSAGE_SIGNAL_NAME = "CANMessageSignalName";

		public const string TAG_PUBLISH_TO_GENDAQAPI = "PublishToGENDAQAPI";

		public const string TAG_PUBLISH_TO_XCP_ON_ETH = "PublishToXCPonEthernet";

		public const string TAG_NUMBER_FORMATTING = "NumberFormatting";


		public const string TAG_FIELDBUSNAME = "FieldBusName";

		#endregion

		/// <summary>
		/// Returns an empty string for a null formula, otherwise the XML text, or null if building
		/// it threw.
		/// </summary>
		public static string GetFormulaStorageText(RTFormula formula)
		{
			string formulaString = string.Empty;

			if (formula == null)
			{
				return formulaString;
			}

			return (SerializeFormula(formula));
		}


		#region Serialize

		/// <summary>
		/// Each value goes through XmlConvert, which writes culture-independent text that the
		/// reader's XmlConvert calls parse back; the color is stored as its signed ARGB integer and
		/// the result type as its integer value.
		/// </summary>
		private static string SerializeFormula(RTFormula formula)
		{
			try
			{
				var xmlDocument = new XmlDocument();

				var rootElement = xmlDocument.CreateElement(TAG_RTFORMULA);
				xmlDocument.AppendChild(rootElement);

				XmlNode element = xmlDocument.CreateElement(TAG_NAME);
				element.InnerText = formula.Name;
				rootElement.AppendChild(element);

				element = xmlDocument.CreateElement(TAG_FORMULA);
				element.InnerText = formula.Expression;
				rootElement.AppendChild(element);

				element = xmlDocument.CreateElement(TAG_UNITS);
				element.InnerText = formula.Units;
				rootElement.AppendChild(element);

				element = xmlDocument.CreateElement(TAG_RESULT_TYPE);
				element.InnerText = Convert.ToInt32(formula.ResultType).ToString();
				rootElement.AppendChild(element);

				element = xmlDocument.CreateElement(TAG_DESCRIPTION);
				element.InnerText = formula.Description;
				rootElement.AppendChild(element);

				element = xmlDocument.CreateElement(TAG_PRIMARYCOLOR);
				element.InnerText = XmlConvert.ToString(formula.PrimaryColor.ToArgb());
				rootElement.AppendChild(element);

				element = xmlDocument.CreateElement(TAG_PUBLISH_ETHERCAT);
				element.InnerText = XmlConvert.ToString(formula.PublishToEtherCAT);
				rootElement.AppendChild(element);

				// Nullable values are written only when set, so on reading a missing element
				// leaves the property at the new formula's default.
				if (formula.EtherCATOneBasedObjectID.HasValue) {
					element = xmlDocument.CreateElement(TAG_ETHERCAT_OBJECTID);
					element.InnerText = XmlConvert.ToString(formula.EtherCATOneBasedObjectID.Value);
					rootElement.AppendChild(element);
				}

				element = xmlDocument.CreateElement(TAG_STORAGE_ENABLED);
				element.InnerText = XmlConvert.ToString(formula.StorageEnabled);
				rootElement.AppendChild(element);

				element = xmlDocument.CreateElement(TAG_UPPERVALUE);
				element.InnerText = XmlConvert.ToString(formula.UpperValue);
				rootElement.AppendChild(element);

				element = xmlDocument.CreateElement(TAG_LOWERVALUE);
				element.InnerText = XmlConvert.ToString(formula.LowerValue);
				rootElement.AppendChild(element);

				element = xmlDocument.CreateElement(TAG_RANGEMULTIPLIER);
				element.InnerText = XmlConvert.ToString(formula.RangeMultiplier);
				rootElement.AppendChild(element);

				element = xmlDocument.CreateElement(TAG_RANGEOFFSET);
				element.InnerText = XmlConvert.ToString(formula.RangeOffset);
				rootElement.AppendChild(element);

				element = xmlDocument.CreateElement(TAG_PUBLISH_TO_CAN);
				element.InnerText = XmlConvert.ToString(formula.PublishToCAN);
				rootElement.AppendChild(element);

				element = xmlDocument.CreateElement(TAG_CAN_BUS_ID);
				element.InnerText = XmlConvert.ToString(formula.CANBusID);
				rootElement.AppendChild(element);

				if (formula.CANMessageID.HasValue)
				{
					element = xmlDocument.CreateElement(TAG_CAN_MESSAGE_ID);
					element.InnerText = XmlConvert.ToString(formula.CANMessageID.Value);
					rootElement.AppendChild(element);
				}
				if (formula.CANMessageStartBit.HasValue)
				{
					element = xmlDocument.CreateElement(TAG_CAN_MESSAGE_STARTBIT);
					element.InnerText = XmlConvert.ToString(formula.CANMessageStartBit.Value);
					rootElement.AppendChild(element);
				}

				element = xmlDocument.CreateElement(TAG_CAN_MESSAGE_NR_OF_BITS);
				element.InnerText = XmlConvert.ToString(formula.CANMessageNrOfBits);
				rootElement.AppendChild(element);

				element = xmlDocument.CreateElement(TAG_CAN_MESSAGE_SIGNAL_NAME);
				element.InnerText = formula.CANMessageSignalName;
				rootElement.AppendChild(element);

				element = xmlDocument.CreateElement(TAG_PUBLISH_TO_GENDAQAPI);
				element.InnerText = XmlConvert.ToString(formula.PublishToGENDAQAPI);
				rootElement.AppendChild(element);

				element = xmlDocument.CreateElement(TAG_PUBLISH_TO_XCP_ON_ETH);
				element.InnerText = XmlConvert.ToString(formula.PublishToXCPonEthernet);
				rootElement.AppendChild(element);

				element = xmlDocument.CreateElement(TAG_NUMBER_FORMATTING);
				element.InnerText = formula.NumberFormatting;
				rootElement.AppendChild(element);

				element = xmlDocument.CreateElement(TAG_FIELDBUSNAME);
				element.InnerText = formula.FieldBusName;
				rootElement.AppendChild(element);

				return xmlDocument.OuterXml;
			}
			catch (Exception ex)
			{
				// Passes the exception to PERC_ASSERT_FAILURE_EXCEPTION and returns null, which
				// callers then receive as the storage text.
				Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
				return null;
			}
		}
		#endregion

		#region Deserialize
		/// <summary>
		/// Returns null for null or empty text or when no format accepts it. The order matters: the
		/// XML reader returns null when there is no RTFormula element or a value fails to parse,
		/// and only then are the XmlFormatter and finally the "Name=Expression" split tried.
		/// </summary>
		private static RTFormula DeserializeFormula(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return null;
			}

			RTFormula formula = null;

			try
			{
				// Building for compatibility. If one of the generation methods fails, then try the next one.
				// 3
				formula = DeserializeFormula_3th_Gen(text);
				if (formula == null)
				{
					// 2
					formula = DeserializeFormula_2nd_Gen(text);
				}
				if (formula == null)
				{
					// 1
					formula = DeserializeFormula_1th_Gen(text);
				}
			}
			catch
			{
			}

			return formula;
		}

		/// <summary>
		/// Accepts only text with exactly one '='; "a=b+c" gives Name "a" and Expression "b+c",
		/// while "a==b" splits into three parts and is rejected.
		/// </summary>
		private static RTFormula DeserializeFormula_1th_Gen(string text)
		{
			try
			{
				var equalsSplit = text.Split('=');
				if (equalsSplit.Length == 2)
				{
					return new RTFormula(null, -1, "RTFormulas.", -1) {Name = equalsSplit[0], Expression = equalsSplit[1]};
				}
			}
			catch
			{
			}

			return null;
		}

		/// <summary>
		/// Hands the text to XmlFormatter as a UTF-16 stream and casts the result; any failure,
		/// including a result of another type, returns null.
		/// </summary>
		private static RTFormula DeserializeFormula_2nd_Gen(string text)
		{
			try
			{
				var formatter = new Perception.Serialization.XmlFormatter();
				using (Stream stream = ToStream(text))
				{
					return (RTFormula) formatter.Deserialize(stream);
				}
			}
			catch
			{
			}

			return null;
		}

		/// <summary>
		/// Reads the layout written by SerializeFormula into a fresh RTFormula. Each lookup uses
		/// "//", which matches the first element of that name anywhere in the document. Missing
		/// elements keep the new formula's defaults, but one unparsable value, e.g. a ResultType of
		/// "x", abandons the whole result and returns null.
		/// </summary>
		private static RTFormula DeserializeFormula_3th_Gen(string text)
		{
			try
			{
				var xmlDoc = new XmlDocument();
				// With no resolver, LoadXml does not fetch external entities or DTDs.
				xmlDoc.XmlResolver = null;
				xmlDoc.LoadXml(text);

				var rootNode = xmlDoc.SelectSingleNode(XPATH_PREFIX + TAG_RTFORMULA);

				if (rootNode == null)
				{
					return null;
				}

				var formula = new RTFormula(null, -1, "RTFormulas.", -1);	// No needs to create MF object.

				rootNode = xmlDoc.SelectSingleNode(XPATH_PREFIX + TAG_NAME);
				if (rootNode != null)
				{
					formula.Name = rootNode.InnerText;
				}

				rootNode = xmlDoc.SelectSingleNode(XPATH_PREFIX + TAG_FORMULA);
				if (rootNode != null)
				{
					formula.Expression = rootNode.InnerText;
				}

				rootNode = xmlDoc.SelectSingleNode(XPATH_PREFIX + TAG_UNITS);
				if (rootNode != null)
				{
					formula.Units = rootNode.InnerText;
				}

				rootNode = xmlDoc.SelectSingleNode(XPATH_PREFIX + TAG_RESULT_TYPE);
				if (rootNode != null)
				{
					formula.ResultType = (CtrlRTFormulaDBResultType) XmlConvert.ToInt32(rootNode.InnerText);
				}

				rootNode = xmlDoc.SelectSingleNode(XPATH_PREFIX + TAG_DESCRIPTION);
				if (rootNode != null)
				{
					formula.Description = rootNode.InnerText;
				}

				rootNode = xmlDoc.SelectSingleNode(XPATH_PREFIX + TAG_PRIMARYCOLOR);
				if (rootNode != null)
				{
					formula.PrimaryColor = Color.FromArgb(XmlConvert.ToInt32(rootNode.InnerText));
				}

				rootNode = xmlDoc.SelectSingleNode(XPATH_PREFIX + TAG_PUBLISH_ETHERCAT);
				if (rootNode != null)
				{
					formula.PublishToEtherCAT = XmlConvert.ToBoolean(rootNode.InnerText);
				}

				rootNode = xmlDoc.SelectSingleNode(XPATH_PREFIX + TAG_ETHERCAT_OBJECTID);
				if (rootNode != null)
				{
					formula.EtherCATOneBasedObjectID = XmlConvert.ToInt32(rootNode.InnerText);
				} else {
					// Text that has no object id may hold an index instead, and adding 3 converts
					// it: an index of 5 becomes object id 8. A present object id takes precedence
					// over the index.
					rootNode = xmlDoc.SelectSingleNode(XPATH_PREFIX + TAG_ETHERCAT_INDEX_OLD);
					if (rootNode != null)
					{
						formula.EtherCATOneBasedObjectID = XmlConvert.ToInt32(rootNode.InnerText) + 3;	// Included first three ETG objects
					}
				}

				rootNode = xmlDoc.SelectSingleNode(XPATH_PREFIX + TAG_STORAGE_ENABLED);
				if (rootNode != null)
				{
					formula.StorageEnabled = XmlConvert.ToBoolean(rootNode.InnerText);
				}

				rootNode = xmlDoc.SelectSingleNode(XPATH_PREFIX + TAG_UPPERVALUE);
				if (rootNode != null)
				{
					formula.UpperValue = XmlConvert.ToDouble(rootNode.InnerText);
				}

				rootNode = xmlDoc.SelectSingleNode(XPATH_PREFIX + TAG_LOWERVALUE);
				if (rootNode != null)
				{
					formula.LowerValue = XmlConvert.ToDouble(rootNode.InnerText);
				}

				rootNode = xmlDoc.SelectSingleNode(XPATH_PREFIX + TAG_RANGEMULTIPLIER);
				if (rootNode != null)
				{
					formula.RangeMultiplier = XmlConvert.ToDouble(rootNode.InnerText);
				}

				rootNode = xmlDoc.SelectSingleNode(XPATH_PREFIX + TAG_RANGEOFFSET);
				if (rootNode != null)
				{
					formula.RangeOffset = XmlConvert.ToDouble(rootNode.InnerText);
				}

				// FieldBus

				rootNode = xmlDoc.SelectSingleNode(XPATH_PREFIX + TAG_PUBLISH_TO_CAN);
				if (rootNode != null)
				{
					formula.PublishToCAN = XmlConvert.ToBoolean(rootNode.InnerText);
				}

				rootNode = xmlDoc.SelectSingleNode(XPATH_PREFIX + TAG_CAN_BUS_ID);
				if (rootNode != null)
				{
					formula.CANBusID = XmlConvert.ToInt32(rootNode.InnerText);
				}

				rootNode = xmlDoc.SelectSingleNode(XPATH_PREFIX + TAG_CAN_MESSAGE_ID);
				if (rootNode != null)
				{
					formula.CANMessageID = XmlConvert.ToInt32(rootNode.InnerText);
				}

				rootNode = xmlDoc.SelectSingleNode(XPATH_PREFIX + TAG_CAN_MESSAGE_STARTBIT);
				if (rootNode != null)
				{
					formula.CANMessageStartBit = XmlConvert.ToInt32(rootNode.InnerText);
				}

				rootNode = xmlDoc.SelectSingleNode(XPATH_PREFIX + TAG_CAN_MESSAGE_NR_OF_BITS);
				if (rootNode != null)
				{
					formula.CANMessageNrOfBits = XmlConvert.ToInt32(rootNode.InnerText);
				}

				rootNode = xmlDoc.SelectSingleNode(XPATH_PREFIX + TAG_CAN_MESSAGE_SIGNAL_NAME);
				if (rootNode != null)
				{
					formula.CANMessageSignalName = rootNode.InnerText;
				}

				rootNode = xmlDoc.SelectSingleNode(XPATH_PREFIX + TAG_PUBLISH_TO_GENDAQAPI);
				if (rootNode != null)
				{
					formula.PublishToGENDAQAPI = XmlConvert.ToBoolean(rootNode.InnerText);
				}

				rootNode = xmlDoc.SelectSingleNode(XPATH_PREFIX + TAG_PUBLISH_TO_XCP_ON_ETH);
				if (rootNode != null)
				{
					formula.PublishToXCPonEthernet = XmlConvert.ToBoolean(rootNode.InnerText);
				}

				rootNode = xmlDoc.SelectSingleNode(XPATH_PREFIX + TAG_NUMBER_FORMATTING);
				if (rootNode != null)
				{
					formula.NumberFormatting = rootNode.InnerText;
				}

				rootNode = xmlDoc.SelectSingleNode(XPATH_PREFIX + TAG_FIELDBUSNAME);
				if (rootNode != null)
				{
					formula.FieldBusName = rootNode.InnerText;
				}

				return formula;
			}
			catch
			{
			}

			return null;
		}
		#endregion


		#region Stream Handler

		/// <summary>
		/// Writes the string as UTF-16 into a memory stream and rewinds it to the start for the
		/// reader. The writer is flushed but not disposed, since disposing it would also close the
		/// returned stream.
		/// </summary>
		private static Stream ToStream(string xml)
		{
			var stream = new MemoryStream();
			var streamWriter = new StreamWriter(stream, System.Text.Encoding.Unicode);
			streamWriter.Write(xml);
			streamWriter.Flush();
			stream.Position = 0;
			return stream;
		}

		#endregion

		/// <summary>
		/// Sets the formula.
		/// </summary>
		/// <param name="textLine">The formula string.</param>
		public static void SetFormulaByStorageText(RTFormula formula, string textLine)
		{
			// Does nothing for a null formula or when the text equals what the formula would
			// serialize to now, which avoids re-reading and copying unchanged text.
			if (formula == null)
			{
				return;
			}

			if (GetFormulaStorageText(formula) == textLine)
			{
				return;	// Nothing to do.
			}

			// The read formula is disposed once its values are copied into the target.
			using (RTFormula rtf = DeserializeFormula(textLine)) {
				formula.CopyFrom(rtf);
			}
		}
	}
}
