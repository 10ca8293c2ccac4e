#region Using Directives

using System;
using System.Windows.Forms;

using Perception.Interfaces;
using Perception.PowerWizard.Interfaces;
using System.Runtime.Serialization;
#endregion

namespace Perception.PowerWizard.Data.ConfigSetups
{
	#region ElectricalConfigurationSetupRequirements Class

	/// <summary>
	/// Supports ElectricalConfigurationSetupRequirements
	/// Derives from ConfigurationSetupRequirements
	/// </summary>
	[Serializable]
	internal class ElectricalConfigurationSetupRequirements :
		ConfigurationSetupRequirements
	{

		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="phaseCount">number of phases being configured</param>
		/// <param name="allTuplesAreRelated">Used to determine if the tuple values are tied to each other as values are changed</param>

		public ElectricalConfigurationSetupRequirements( int phaseCount, bool allTuplesAreRelated ) :
			base()
		{
			// Set the number of phases to be defined for the two channel counts
			AddIntegerCapability( PWCapsInt.VoltageChannelCount, phaseCount );
			// One voltage and one current channel a phase, so with 3 passed in, both counts read 3. The serialization constructor
			// only hands off to the base, so whatever the base class saves and restores for these
			// capabilities is all that comes back after loading.
			AddIntegerCapability( PWCapsInt.CurrentChannelCount, phaseCount );

			// Determine if all the tuple values are tied to each other as values are changed
			AddBooleanCapability( PWCapsBool.AllTuplesRelated, allTuplesAreRelated );
		}

		#endregion		// End Constructors

		#region Serialization

		/// <summary>
		/// Serialization Constructor
		/// </summary>
		/// <param name="info">SerializationInfo</param>
		/// <param name="context">StreamingContext</param>
		internal ElectricalConfigurationSetupRequirements( SerializationInfo info, StreamingContext context )
			: base( info, context )
		{
		}

		#endregion		// End Serialization

	}

	#endregion End ElectricalConfigurationSetupRequirements Class

}
