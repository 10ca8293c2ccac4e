/*
 * Lets one sensor choice be searched for and applied to several channels of the same type at once.
 * Each channel's Unique available sensors are filtered by the query and intersected, so the search
 * lists only sensors every channel offers. A drop is accepted only if each channel allows the
 * sensor. A search selection or an accepted drop writes the same name to every channel through
 * PowerWizardChannelSearchControlProvider.SetSensor, with the "no sensor" entry turned into an
 * empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Perception.PowerWizard.Interfaces;
using Perception.SensorManagement;
using Perception.Controls.Search;
using Perception.Controls.NavigatorTrees;

namespace Perception.PowerWizard
{
	internal class PowerWizardChannelsSearchControlProvider : ISearchControlInfoProvider, IDropInfoProvider, IDisposable
	{
		#region Data

		private IReadOnlyList<IPWChannel> _channels;
		private PWChannelType _channelType;

		#endregion

		#region Constructor / Destructor

		internal PowerWizardChannelsSearchControlProvider(IReadOnlyList<IPWChannel> channels, PWChannelType channelType)
		{
			_channels = channels;
			_channelType = channelType;
		}

		private bool IsDraggedSensorAllowed(DragEventArgs drgevent)
		{
			SensorNode sensorNode = PowerWizardChannelSearchControlProvider.GetSensorNode(drgevent);
			if (sensorNode == null)
				return false;

			string sensor = sensorNode.Text;
			return IsSensorAllowed(sensor);
		}

		#endregion

		#region Methods

		/// <summary>
		/// Same test as the single-channel provider, but against the Unique requirement list
		/// instead of Standard.
		/// </summary>
		private bool IsSensorAllowed(IPWChannel channel, string sensorName)
		{
			if (string.IsNullOrEmpty(sensorName))
				return false;

			if (channel == null)
				return false;

			var availableSensors = channel.GetAvailableSensors(_channelType, PWSensorRequirementType.Unique);
			if (availableSensors == null)
				return false;

			foreach (var sensor in availableSensors)
			{
				if (string.Compare(sensor.Item1, sensorName, true) == 0)
					return true;
			}

			return false;
		}

		/// <summary>
		/// All channels must allow the name: one null channel or one refusal rejects it, and an
		/// empty channel list accepts any non-empty name.
		/// </summary>
		private bool IsSensorAllowed(string sensorName)
		{
			if (string.IsNullOrEmpty(sensorName))
				return false;

			foreach (var channel in _channels)
			{
				if (!IsSensorAllowed(channel, sensorName))
				{
					return false;
				}
			}

			return true;
		}

		private void SetSensor(string value)
		{
			if (string.Compare(value, Perception.PowerWizard.Properties.Resources.IDS_NO_SENSOR) == 0)
			{
				value = string.Empty;
			}

			foreach (var channel in _channels)
			{
				PowerWizardChannelSearchControlProvider.SetSensor(channel, _channelType, value);
			}
		}


		/// <summary>
		/// Returns the sorted hits for one channel using the single-channel display rule: last name
		/// part shown, full name kept.
		/// </summary>
		private List<SearchControlResultString> GetChannelObjects(IPWChannel channel, string query)
		{
			if (channel == null)
				return null;

			var availableSensors = channel.GetAvailableSensors(_channelType, PWSensorRequirementType.Unique);

			List<SearchControlResultString> searchedSensors = new List<SearchControlResultString>();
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

			return searchedSensors;
		}
		#endregion

		#region ISearchControlInfoProvider Members

		/// <summary>
		/// Null channels are skipped rather than emptying the result. The first non-null channel
		/// seeds the list and each later one narrows it. If no channel contributes, only the "no
		/// sensor" entry is returned, at index 0.
		/// </summary>
		public List<ISearchControlResultObject> GetObjects(string query)
		{
			List<SearchControlResultString> searchedSensors = null;

			foreach (var channel in _channels)
			{
				if (channel != null)
				{ 
					var channelSearchedSensors = GetChannelObjects(channel, query);

					searchedSensors = GetOverlappingValues(searchedSensors, channelSearchedSensors);
				}
			}
			
			if (searchedSensors == null)
				searchedSensors = new List<SearchControlResultString>();

			searchedSensors.Insert(0, new SearchControlResultString(Perception.PowerWizard.Properties.Resources.IDS_NO_SENSOR, string.Empty, true));

			return new List<ISearchControlResultObject>(searchedSensors);
		}

		/// <summary>
		/// A null side means there is nothing to intersect yet, so the other list is returned as
		/// is. Otherwise the result keeps the first list's order, which stays sorted, and drops
		/// repeats. For example, [a, b, c] and [b, c, d] give [b, c].
		/// </summary>
		internal static List<SearchControlResultString> GetOverlappingValues(List<SearchControlResultString> firstValues, List<SearchControlResultString> secondValues)
		{
			if (firstValues == null)
				return secondValues;

			if (secondValues == null)
				return firstValues;

			List<SearchControlResultString> returnValues = new List<SearchControlResultString>();

			foreach (SearchControlResultString item in firstValues)
			{
				if (ItemPresentInList(item, secondValues) && !ItemPresentInList(item, returnValues))
				{
					returnValues.Add(item);
				}
			}

			return returnValues;
		}

		/// <summary>
		/// Equality is CompareTo returning 0, the same ordering used by Sort; null items and null
		/// entries in the list never match.
		/// </summary>
		private static bool ItemPresentInList(SearchControlResultString item, IReadOnlyList<SearchControlResultString> values)
		{
			if (item == null)
				return false;

			if (values == null)
				return false;

			foreach (SearchControlResultString value in values)
			{
				if (value != null)
				{
					if (value.CompareTo(item) == 0)
						return true;
				}
			}

			return false;   
		}

		/// <summary>
		/// List highlighting has no effect; only a committed selection changes the sensors.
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
			_channels = null;
		}
		#endregion

		#region IDropInfoProvider Members
		/// <summary>
		/// Same lookup as the single-channel provider: exactly one SensorNode under
		/// "SensorTreeNodeList", otherwise null.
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
		/// Validation runs against every channel before any channel is changed, so a drop either
		/// updates all channels or none.
		/// </summary>
		void IDropInfoProvider.HandleDrop(DragEventArgs drgevent)
		{
			if (!IsDraggedSensorAllowed(drgevent))
				return;
			SensorNode sensorNode = PowerWizardChannelSearchControlProvider.GetSensorNode(drgevent);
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
