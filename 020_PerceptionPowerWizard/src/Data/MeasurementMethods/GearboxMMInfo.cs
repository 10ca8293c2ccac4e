using Perception.PowerWizard.Interfaces;
using System;
using System.ComponentModel.Composition;
using System.Runtime.Serialization;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
	/**
	 * <summary>Holds data pertaining to a gearbox measurement method.</summary>
	 */
	[Serializable]
	[Export(typeof(IPWMeasurementMethodInfo))]
	public sealed class GearboxMMInfo : IPWMeasurementMethodInfo, ISerializable
	{
		// INNER CLASSES, ENUMERATORS, DELEGATES

		// STATIC MEMBERS

		// PUBLIC CONSTRUCTORS
		public GearboxMMInfo()
		{
			
		}

		// PROPERTIES
		string IPWMeasurementMethodInfo.Name => Properties.Resources.IDS_MECH_GEARBOX;
		string IPWMeasurementMethodInfo.Description => Properties.Resources.IDS_MECH_GEARBOX_DESCRIPTION;

		// PUBLIC METHODS
		IPWMeasurementMethod IPWMeasurementMethodInfo.CreateMeasurementMethod(IPWHardwareManager powerWizardChannelManager, IPWMeasurementPoint parent)
		{
			// The info object passes itself in, so the created GearboxMM can refer back to this
			// description.
			return new GearboxMM(this, powerWizardChannelManager, parent);
		}

		/// <summary>
		/// Must name the same type CreateMeasurementMethod builds; the two members are kept in step
		/// by hand.
		/// </summary>
		Type IPWMeasurementMethodInfo.MeasurementMethodType => typeof(GearboxMM);

		// PRIVATE METHODS
		// IMPLEMENTED INTERFACES
		/**
		 * <summary>Required constructor for deserialization.</summary>
		 */
		internal GearboxMMInfo(SerializationInfo info, StreamingContext context)
		{

		}


		/// <summary>
		/// Nothing is written because the class holds no state; the deserialization constructor
		/// likewise reads nothing.
		/// </summary>
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{

		}
	}

}
