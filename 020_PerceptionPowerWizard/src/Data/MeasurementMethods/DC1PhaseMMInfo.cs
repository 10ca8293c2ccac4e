/*
 * MEF-exported descriptor for the single-phase DC measurement method. It supplies the
 * resource-based name and description, reports DC1PhaseMM as the type it produces and creates
 * instances of it. It holds no state.
 */
using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
	[Serializable]
	[Export(typeof(IPWMeasurementMethodInfo))]
	public sealed class DC1PhaseMMInfo : IPWMeasurementMethodInfo, ISerializable
	{
		public DC1PhaseMMInfo()
		{
		}

		#region Interface Implementations
		#region IPWMeasurementMethodInfo

		string IPWMeasurementMethodInfo.Name 
		{ 
			get { return Resources.IDS_DC_1PHASE_NAME; } 
		}
		string IPWMeasurementMethodInfo.Description 
		{ 
			get { return Resources.IDS_DC_1PHASE_DESC; } 
		}

		/// <summary>
		/// Each call creates a new DC1PhaseMM tied to this descriptor, the given hardware manager
		/// and the parent point.
		/// </summary>
		IPWMeasurementMethod IPWMeasurementMethodInfo.CreateMeasurementMethod(IPWHardwareManager powerWizardChannelManager, IPWMeasurementPoint parent)
		{
			return new DC1PhaseMM(this, powerWizardChannelManager, parent);
		}

		Type IPWMeasurementMethodInfo.MeasurementMethodType
		{
			get { return typeof(DC1PhaseMM); }
		}

		#endregion
		#region ISerializable

		/// <summary>
		/// Nothing is read or written during serialization, since the descriptor has no fields.
		/// </summary>
		internal DC1PhaseMMInfo(SerializationInfo info, StreamingContext context)
		{ }

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{ }

		#endregion
		#endregion
	}
}
