using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Interfaces;


namespace Perception.PowerWizard.Data.MeasurementMethods
{
	#region Mechanical measurement methods

	#region AllDigital

	/// <summary>
	/// Used to present this measurement method to end user.
	/// </summary>
	[Serializable]
	[Export( typeof( IPWMeasurementMethodInfo ) )]
	public sealed class MechanicalMM_AllDigitalInfo :IPWMeasurementMethodInfo, ISerializable 
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="Perception.PowerWizard.Data.MeasurementMethods.MechanicalMM_AllDigitalInfo"/> class.
		/// </summary>
		public MechanicalMM_AllDigitalInfo()
		{
		}

		#endregion // Constructor

		#region IPWMeasurementMethodInfo members

		/// <summary>
		/// The name and description come from resources so they can be localized.
		/// </summary>
		string IPWMeasurementMethodInfo.Name => Resources.IDS_MECH_DIGTORQUE_DIGSPEED_NAME;
        string IPWMeasurementMethodInfo.Description => Resources.IDS_MECH_DIGTORQUE_DIGSPEED_DESC;

		/// <summary>
		/// MEF discovers this info through its export, and a new measurement method is created for
		/// each call.
		/// </summary>
		IPWMeasurementMethod IPWMeasurementMethodInfo.CreateMeasurementMethod( IPWHardwareManager powerWizardChannelManager,
			IPWMeasurementPoint parent )
		{
			return new MechanicalMM_AllDigital( this, powerWizardChannelManager, parent );
		}

		/// <summary>
		/// This must stay in sync with the type built in CreateMeasurementMethod.
		/// </summary>
		Type IPWMeasurementMethodInfo.MeasurementMethodType => typeof( MechanicalMM_AllDigital );

		#endregion // IPWMeasurementMethodInfo members
		#region ISerializable members
		/// <summary>
		/// Initializes a new instance of the <see cref="Perception.PowerWizard.Data.MeasurementMethods.MechanicalMM_AllDigitalInfo"/> class.
		/// </summary>
		/// <param name="info">The info.</param>
		/// <param name="context">The context.</param>
		internal MechanicalMM_AllDigitalInfo( SerializationInfo info, StreamingContext context )
		{
		}

		/// <summary>
		/// The info has no state, so nothing is serialized and the deserializing constructor
		/// ignores its input.
		/// </summary>
		void ISerializable.GetObjectData( SerializationInfo info, StreamingContext context )
		{
		}
		#endregion // ISerializable members
	}
	#endregion // AllDigital

	#endregion // Mechanical measurement methods


}
