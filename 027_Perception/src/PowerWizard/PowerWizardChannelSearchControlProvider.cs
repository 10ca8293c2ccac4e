/*
 * Connects a single channel's sensor choice to a search control and to sensor-tree drag and drop.
 * Search results come from the channel's Standard available sensors for the given channel type,
 * filtered by query, and a drop is accepted only when the dragged sensor is one of those sensors.
 * Both a search selection and an accepted drop end in the static SetSensor, which writes the name
 * to the channel-type-specific interface. Dispose drops the channel, after which searches return
 * null and drops are refused.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Perception.PowerWizard.Interfaces;
using Perception.SensorManagement;
using Perception.Controls.Search;
using Perception.Controls.NavigatorTrees;

namespace Perception.PowerWizard
{
	internal class PowerWizardChannelSearchControlProvider : ISearchControlInfoProvider, IDropInfoProvider, IDisposable
	{
		#region Data

		private IPWChannel _channel;
		private PWChannelType _channelType;

		#endregion

		#region Constructor / Destructor

		internal PowerWizardChannelSearchControlProvider(IPWChannel channel, PWChannelType channelType)
		{
			_channel = channel;
			_channelType = channelType;
		}

		/// <summary>
		/// Accepts only a drag holding exactly one SensorNode whose text names an available sensor.
		/// </summary>
		private bool IsDraggedSensorAllowed(DragEventArgs drgevent)
		{
			SensorNode sensorNode = GetSensorNode(drgevent);
			if (sensorNode == null)
				return false;

			string sensor = sensorNode.Text;
			return IsSensorAllowed(sensor);
		}

		#endregion

		#region Methods

		/// <summary>
		/// The match ignores case; an empty name, a missing channel or a null sensor list all give
		/// false.
		/// </summary>
		private bool IsSensorAllowed(string sensorName)
		{
			if (string.IsNullOrEmpty(sensorName))
				return false;

			IPWChannel channel = _channel;
			if (channel == null)
				return false;

			var availableSensors = channel.GetAvailableSensors(_channelType, PWSensorRequirementType.Standard);
			if (availableSensors == null)
				return false;

			foreach (var sensor in availableSensors)
			{
				if (string.Compare(sensor.Item1, sensorName, true) == 0)
					return true;
			}

			return false;
		}


		private void SetSensor(string value)
		{
			// Picking the "no sensor" entry clears the channel's sensor by writing an empty
			// string; this comparison is case-sensitive.
			if (string.Compare(value, Perception.PowerWizard.Properties.Resources.IDS_NO_SENSOR) == 0)
			{
				value = string.Empty;
			}

			SetSensor(_channel, _channelType, value);
		}

		/// <summary>
		/// Each channel type maps to one channel interface; if the channel does not implement that
		/// interface, or the type has no case here, the call does nothing.
		/// </summary>
		internal static void SetSensor(IPWChannel channel, PWChannelType channelType, string sensor)
		{
			if (channel == null)
				return;

			switch (channelType)
			{
				case PWChannelType.Voltage:
					{
						IPWVoltageChannel obj = channel as IPWVoltageChannel;
						if (obj != null)
							obj.Sensor = sensor;
					}
					break;
				case PWChannelType.Current:
					{
						IPWCurrentChannel obj = channel as IPWCurrentChannel;
						if (obj != null)
							obj.Sensor = sensor;
					}
					break;
				case PWChannelType.DigitalSpeed:
					{
						IPWDigitalSpeedChannel obj = channel as IPWDigitalSpeedChannel;
						if (obj != null)
							obj.Sensor = sensor;
					}
					break;
				case PWChannelType.DigitalTorque:
					{
						IPWDigitalTorqueChannel obj = channel as IPWDigitalTorqueChannel;
						if (obj != null)
							obj.Sensor = sensor;
					}
					break;
				case PWChannelType.AnalogSpeed:
					{
						IPWAnalogSpeedChannel obj = channel as IPWAnalogSpeedChannel;
						if (obj != null)
							obj.Sensor = sensor;
					}
					break;
				case PWChannelType.AnalogTorque:
					{
						IPWAnalogTorqueChannel obj = channel as IPWAnalogTorqueChannel;
						if (obj != null)
							obj.Sensor = sensor;
					}
					break;
			}
		}

		#endregion

		#region ISearchControlInfoProvider Members

		/// <summary>
		/// Matching is a case-insensitive substring test on the full sensor name. Each hit shows
		/// only the last part after SENSORNAMEPARTSPLITTER and carries the full name as well, e.g.
		/// a name whose last part is "T1" is listed as "T1". The list is sorted before the "no
		/// sensor" entry goes in at index 0, so that entry always comes first.
		/// </summary>
		public System.Collections.Generic.List<ISearchControlResultObject> GetObjects(string query)
		{
			IPWChannel channel = _channel;
			if (channel == null)
			   return null;

			var availableSensors = channel.GetAvailableSensors(_channelType, PWSensorRequirementType.Standard);

			System.Collections.Generic.List<SearchControlResultString> searchedSensors = new System.Collections.Generic.List<SearchControlResultString>();
			if (availableSensors != null)
			{
				foreach (var sensor in availableSensors)
				{
					if (sensor.Item1.ToUpper().Contains(query.ToUpper()))
					{
						string[] sensorNameParts = sensor.Item1?.Split(SensorManager.SENSORNAMEPARTSPLITTER);
						string sensorName = sensorNameParts?.Last();
						searchedSensors.Add(new SearchControlResultString(sensorName, sensor.Item2, sensor.Item1, false));
					}
				}

				searchedSensors.Sort();
			}

			searchedSensors.Insert(0, new SearchControlResultString(Perception.PowerWizard.Properties.Resources.IDS_NO_SENSOR, string.Empty, true));

			return new System.Collections.Generic.List<ISearchControlResultObject>(searchedSensors);
		}

		/// <summary>
		/// List highlighting has no effect; only a committed selection changes the sensor.
		/// </summary>
		public ISearchControlResultObject SelectedListObject
		{
			set
			{
			}
		}

		public ISearchControlResultObject SelectedObject
		{
			set
			{
				if (value == null)
					return;

				SetSensor(value.UniqueName);
			}
		}

		public void Dispose()
		{
			_channel = null;
		}
		#endregion
		#region IDropInfoProvider Members
		/// <summary>
		/// Reads the "SensorTreeNodeList" drag format; a missing list, a list without exactly one
		/// node, or a node that is not a SensorNode all give null.
		/// </summary>
		internal static SensorNode GetSensorNode(DragEventArgs drgevent)
		{
			if (drgevent.Data.GetDataPresent("SensorTreeNodeList"))
			{
				System.Collections.Generic.List<TreeNode> sensors = drgevent.Data.GetData("SensorTreeNodeList") as System.Collections.Generic.List<TreeNode>;
				if (sensors?.Count != 1)
					return null;

				return sensors[0] as SensorNode;
			}
			return null;
		}

		bool IDropInfoProvider.DropAllowed(DragEventArgs drgevent)
		{
			return IsDraggedSensorAllowed(drgevent);
		}

		/// <summary>
		/// The drop is checked again here, so it is applied only under the same rule DropAllowed
		/// uses.
		/// </summary>
		void IDropInfoProvider.HandleDrop(DragEventArgs drgevent)
		{
			if (!IsDraggedSensorAllowed(drgevent))
				return;
			SensorNode sensorNode = GetSensorNode(drgevent);
			if (sensorNode == null)
				return;

			string sensor = sensorNode.Text;
			if (string.IsNullOrEmpty(sensor))
				return;
			SetSensor(sensor);
		}

		#endregion
	}
}
