using Perception.Controls.DigitalMeter;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Perception.Sheets.eDrive.Controls
{
	/// <summary>
	/// Custom serialization data class
	/// </summary>
	internal struct eDriveMeterSerializeData : ISerializable
	{
		/// <summary>
		/// Units and decimal position are the only per-meter settings stored; the meter name is
		/// kept outside this struct, as the dictionary key.
		/// </summary>
		private DigitalMeter.Units m_Units;
		private int m_DecimalIndicatorPosition;

		public eDriveMeterSerializeData(DigitalMeter.Units units, int decimalIndicatorPosition)
		{
			m_Units = units;
			m_DecimalIndicatorPosition = decimalIndicatorPosition;
		}

		public DigitalMeter.Units Units
		{
			get { return m_Units; }
			set { m_Units = value; }
		}

		public int DecimalIndicatorPosition
		{
			get { return m_DecimalIndicatorPosition; }
			set { m_DecimalIndicatorPosition = value; }
		}

		public eDriveMeterSerializeData(SerializationInfo info, StreamingContext context)
		{
			// Missing entries fall back to the default decimal position and Percent, so data saved
			// without these keys still loads.
			m_DecimalIndicatorPosition = Tools.GetValue<int>(info, "DecimalIndicatorPosition", DigitalMeter.DefaultDecimalIndicatorPosition);
			m_Units = Tools.GetValue<DigitalMeter.Units>(info, "Units", DigitalMeter.Units.Percent);
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// These key names must match the ones read in the deserialization constructor.
			info.AddValue("Units", this.Units);
			info.AddValue("DecimalIndicatorPosition", this.DecimalIndicatorPosition);
		}
	}

	/// <summary>
	/// Wrapper class. This class will store the eDriveMeterSerializeData.
	/// This class is used to avoid binary serialization of object of type Dictionary directly.
	/// </summary>
	internal class eDriveMeterSerializeDataWrapper : ISerializable
	{
		/// <summary>
		/// Member key of MeterType
		/// </summary>
		internal string Key;
		/// <summary>
		/// Member Value of MeterType
		/// </summary>
		internal eDriveMeterSerializeData Value;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="key">Member key of MeterType</param>
		/// <param name="value">Member value of MeterType</param> 
		internal eDriveMeterSerializeDataWrapper(string key, eDriveMeterSerializeData value)
		{
			this.Key = key;
			this.Value = value;
		}

		#region ISerializable Implementation

		/// <summary>
		/// Serialize data
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Key", Key);
			info.AddValue("Value", Value);
		}

		/// <summary>
		/// Cunstructor for DeSerialization
		/// </summary>
		protected eDriveMeterSerializeDataWrapper(SerializationInfo info, StreamingContext context)
		{
			// The fallbacks here are the fields' current values: null for Key and a default struct
			// for Value.
			this.Key = Tools.GetValue<string>(info, "Key", this.Key);
			this.Value = Tools.GetValue<eDriveMeterSerializeData>(info, "Value", this.Value);
		}

		#endregion

		# region Helper Methods

		/// <summary>
		/// Converts dictionary of meters Type into List of eDriveMeterSerializeDataWrapper
		/// </summary>
		internal static List<eDriveMeterSerializeDataWrapper> ConvertDictionaryToList(Dictionary<string, eDriveMeterSerializeData> dicMeters)
		{
			List<eDriveMeterSerializeDataWrapper> lstMeters = new List<eDriveMeterSerializeDataWrapper>();
			// A null dictionary gives an empty list, not null.
			if (dicMeters == null)
			{
				return lstMeters;
			}
			// The list follows the dictionary's enumeration order, so entry order is not a stable
			// contract.
			foreach (KeyValuePair<string, eDriveMeterSerializeData> kvpair in dicMeters)
			{
				lstMeters.Add(new eDriveMeterSerializeDataWrapper(kvpair.Key, kvpair.Value));
			}
			return lstMeters;
		}

		/// <summary>
		/// Converts list of eDriveMeterSerializeDataWrapper into dictionary of meters type
		/// </summary>
		internal static Dictionary<string, eDriveMeterSerializeData> ConvertListToDictionary(List<eDriveMeterSerializeDataWrapper> lstMeters)
		{
			Dictionary<string, eDriveMeterSerializeData> dicMeters = new Dictionary<string, eDriveMeterSerializeData>();
			// A null list gives an empty dictionary.
			if (lstMeters == null)
			{
				return dicMeters;
			}
			foreach (eDriveMeterSerializeDataWrapper oMeterSerializationData in lstMeters)
			{
				// Add throws if two wrappers share a Key or a Key is null, so duplicate meter
				// names make the whole conversion fail.
				dicMeters.Add(oMeterSerializationData.Key, oMeterSerializationData.Value);
			}
			return dicMeters;
		}

		# endregion
	}
}
