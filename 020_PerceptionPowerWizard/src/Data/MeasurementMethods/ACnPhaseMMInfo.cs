/*
 * Describes the ACnPhaseMM measurement method to the application. It is exported through MEF as an
 * IPWMeasurementMethodInfo, reads its name and description from resources, and acts as the factory
 * for ACnPhaseMM. It holds no instance state, so its serialization members neither store nor read
 * values.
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
	public sealed class ACnPhaseMMInfo : IPWMeasurementMethodInfo, ISerializable
	{
		#region Fields

		#region Serialization Constants

		private const string serCycleProviders = "CycleProviderManager.CycleProviders";

		#endregion Serialization Constants

		#endregion Fields

		public ACnPhaseMMInfo()
		{
		}

		#region Interface Implementations

		#region IPWMeasurementMethodInfo

		string IPWMeasurementMethodInfo.Name
		{
			get { return Resources.IDS_AC_NPHASE_NAME; }
		}

		string IPWMeasurementMethodInfo.Description
		{
			get { return Resources.IDS_AC_NPHASE_DESC; }
		}

		/// <summary>
		/// Passes itself as the method info, so each new ACnPhaseMM refers back to this descriptor,
		/// along with the hardware manager and the owning measurement point.
		/// </summary>
		IPWMeasurementMethod IPWMeasurementMethodInfo.CreateMeasurementMethod(IPWHardwareManager powerWizardChannelManager,
			IPWMeasurementPoint parent)
		{
			return new ACnPhaseMM(this, powerWizardChannelManager, parent);
		}

		Type IPWMeasurementMethodInfo.MeasurementMethodType
		{
			get { return typeof(ACnPhaseMM); }
		}

		#endregion IPWMeasurementMethodInfo

		#region ISerializable

		/// <summary>
		/// The deserialization constructor reads nothing, which matches GetObjectData below: it
		/// adds no values because the instance has no fields to persist.
		/// </summary>
		internal ACnPhaseMMInfo(SerializationInfo info, StreamingContext context)
		{
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
		}

		#endregion ISerializable

		#endregion Interface Implementations
	}
}
