/*
 * Builds and manages the calculation formulas for a shaft measurement in which both torque and
 * speed come from digital channels. CreateFormulas takes the first digital torque and digital
 * speed channel inputs and aliases them. It adds cycle formulas from an optional cycle provider
 * and derives cycle-mean torque, cycle RPM, instantaneous torque and speed, and mechanical power,
 * each with mean, standard-deviation and fluctuation statistics. The results are stored into this
 * class's fields and the inherited fields, their display properties and signal types are set, and
 * the region is deployed to the database. UpdateOperationProperties reads those stored fields, and
 * CleanupRTFDBFormulas disposes the intermediates and clears the fields so a later CreateFormulas
 * can refill them.
 */
using Perception.Common;


using Perception.Core.Extensions;
using Perception.PowerWizard.Data.ConfigSetups;
using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram;
using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Shared;

using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;


namespace Perception.PowerWizard.Data.MeasurementMethods
{
    /// <summary>
	/// A mechanical measurement method used for all Digital measurement.
	/// </summary>
	[Serializable]
	[ExcludeFromCodeCoverage]
	internal class MechanicalMM_AllDigital : MechanicalMeasurementMethod, IPWMechanicalMeasurementMethodDigitalSpeed
	{
		#region Member Variables

		/// <summary>
		/// These fields keep the inputs and aliases created in CreateFormulas.
		/// UpdateOperationProperties can then restyle them later, and CleanupRTFDBFormulas can drop
		/// them. They are null until CreateFormulas has run and again after cleanup.
		/// </summary>
		private IPWFormulaInput _torque_raw;
		private IPWFormulaInput _angle_mech;
		private IPWFormulaInput _rpm_A_pulse;
		private IPWFormulaInput _rpm_B_pulse;
		private IPWFormulaInput _rpm_Ref_pulse;
		private IPWFormulaInput _torque_raw_pulse;
		private IPWFormulaInput _torque_inst;
		private IPWFormulaInput _speed_inst;
		private IPWFormulaInput _cycle_master_inst;

		/// <summary>
		/// The intermediate formulas which contributed to the torque.
		/// </summary>
		private List<IPWFormulaInput> _intermediates = new List<IPWFormulaInput>();

		#endregion // Member Variables

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="Perception.PowerWizard.Data.MeasurementMethods.MechanicalMM_AllDigital"/> class.
		/// </summary>
		/// <param name="measurementMethodInfo">The measurement method info.</param>
		/// <param name="powerWizardChannelManager">The power wizard channel manager.</param>
		/// <param name="parent">The parent.</param>
		public MechanicalMM_AllDigital( IPWMeasurementMethodInfo measurementMethodInfo, IPWHardwareManager powerWizardChannelManager, IPWMeasurementPoint parent )
			: base( measurementMethodInfo, powerWizardChannelManager, parent, new MechanicalConfigurationSetupRequirements( 1, true, true ) )
		{
		}

		#endregion // Constructor

		#region ISerializable members
		/// <summary>
		/// Initializes a new instance of the <see cref="Perception.PowerWizard.Data.MeasurementMethods.MechanicalMM_AllDigital"/> class.
		/// </summary>
		/// <param name="info">The info.</param>
		/// <param name="context">The context.</param>
		protected MechanicalMM_AllDigital( SerializationInfo info, StreamingContext context )
		    : base( info, context )
		{
		}

		#endregion // ISerializable members

		#region Overrides

		/// <summary>
		/// Cleanups the RTFDB formulas.
		/// </summary>
		internal override void CleanupRTFDBFormulas()
		{
            // The intermediates are disposed before the list is cleared, so the same list object
            // can be refilled by the next CreateFormulas. The null-conditional calls skip both
            // steps when the list is null.
            _intermediates?.Dispose();
            _intermediates?.Clear();

			// Only the references are cleared here. Any disposal of these aliases is left to the
			// calls below and to how StoreFormula handled them.
			_torque_raw = null;
			_angle_mech = null;
			_rpm_A_pulse = null;
			_rpm_B_pulse = null;
			_rpm_Ref_pulse = null;
			_torque_raw_pulse = null;
			_torque_inst = null;
			_speed_inst = null;
			_cycle_master_inst = null;

			// The base cleanup runs last and handles the inherited outputs such as torque, speed
			// and power.
			base.CleanupRTFDBFormulas();
		}

        /// <summary>
        /// This text is embedded in the header comment that CreateFormulas writes into the formula
        /// block.
        /// </summary>
        private string FormulaVersionInformation => "version 2018 01 12";

        /// <summary>
        /// Creates the connection diagram.
        /// </summary>
        /// <returns></returns>
		protected override Control CreateConnectionDiagram()
		{
			// The diagram control receives this measurement method instance, so it can show the
			// method's own configuration.
			return new MechanicalMM_UserControl( this );
		}

        /// <summary>
        /// Update the operation either speed or timeframe changed
        /// </summary>
		protected override void UpdateOperationProperties()
		{
			// set formula operation properties
			var sc = ConfigSetup as IPWMechanicalConfigSetup;
			// Without a mechanical config setup the method returns early, so neither these outputs
			// nor the base class's outputs get their properties updated.
			if( sc == null ) return;
			// Half the speed span is passed as the last argument for both speed outputs, while the
			// other outputs get 1.0. For example, a SpeedSpan of 6000 gives 3000.
			var max_rpm = sc.SpeedSpan / 2;

			GenericFormulaHelper.SetOperationProperties( _torque, "Nm",           true,                   PowerWizardColors.TORQUE_1, 1.0 );
			GenericFormulaHelper.SetOperationProperties( _speed, "RPM",           true,                   PowerWizardColors.RPM_1,    max_rpm );
			// The visibility of raw torque and mechanical angle follows
			// RAW_DATA_DEFINER.ENABLE_RAW_DATA instead of being fixed to true like the other
			// outputs.
			GenericFormulaHelper.SetOperationProperties( _torque_raw,             "Nm",   RAW_DATA_DEFINER.ENABLE_RAW_DATA,       PowerWizardColors.TORQUE_1, 1.0 );
			GenericFormulaHelper.SetOperationProperties( _angle_mech,             "degree", RAW_DATA_DEFINER.ENABLE_RAW_DATA,     PowerWizardColors.ANGLE_1,  1.0 );
			// .INSTANTANEOUS
			GenericFormulaHelper.SetOperationProperties( _torque_inst, "Nm", true, PowerWizardColors.TORQUE_1, 1.0 );
			GenericFormulaHelper.SetOperationProperties( _speed_inst, "RPM", true, PowerWizardColors.RPM_1, max_rpm );
			
			// The pulse aliases and the instantaneous cycle master are shown without a unit.
			GenericFormulaHelper.SetOperationProperties( _rpm_A_pulse, String.Empty, true, PowerWizardColors.RPM_1, 1.0 );
			GenericFormulaHelper.SetOperationProperties( _rpm_B_pulse, String.Empty, true, PowerWizardColors.RPM_1, 1.0 );
			GenericFormulaHelper.SetOperationProperties( _rpm_Ref_pulse, String.Empty, true, PowerWizardColors.RPM_1, 1.0 );
			GenericFormulaHelper.SetOperationProperties( _torque_raw_pulse, String.Empty, true, PowerWizardColors.TORQUE_1, 1.0 );
			GenericFormulaHelper.SetOperationProperties( _cycle_master_inst, String.Empty, true, PowerWizardColors.CYCLE_SETTING, 1.0 );

			// The base update runs after this class's outputs have been set.
			base.UpdateOperationProperties();
		}

		/// <preliminary>30-Nov-2012 09:38:18</preliminary>
		/// <summary>
		/// Creates the formulas to be executed. A list of all the 
		/// <see cref="Perception.PowerWizard.Interfaces.IPWFormulaOperation">operations</see>
		/// must be returned.
		/// </summary>
        /// <param name="database"></param>
		/// <param name="cycleProvider"></param>
		/// <param name="activePower"></param>
		/// <param name="possibleMainMeterConfigSetupInfos">The possible main meter config setup infos. -- i.e. what options does user have for what can be a main meter</param>
		/// <returns> a list of all the operations required for doing the calculations</returns>
		protected override IReadOnlyList<IPWFormulaOperation> CreateFormulas( IPWFormulaDatabase database, IPWCycleProvider cycleProvider,
			out IPWFormulaInput activePower, out IReadOnlyList<IPWMainMeterConfigSetupInfo> possibleMainMeterConfigSetupInfos )
		{
			// The helper is disposed when this block ends, which is why the return statement
			// copies its Operations into a new list first.
			using( var gfh = new GenericFormulaHelper( database.FormulaFactory ) )
			{
                // This refers to the same list object as the field, so divisions added to it below
                // are later stored back through StoreFormula.
                var intermediateFormulas = _intermediates;
				
				// The separators, comments and regions become text entries in the helper's
				// operation list, which structures the deployed formula block.
				gfh.AddCommentSeperator( GenericFormulaHelper.Seperators.asterix );
				gfh.AddComment( $"BLOCK formulas Motor shaft only {FormulaVersionInformation}" );
				gfh.AddCommentSeperator( GenericFormulaHelper.Seperators.equals );

                IPWFormulaInput rawTorque;
                IPWFormulaInput angle;
                IPWFormulaInput rpmA;
                IPWFormulaInput rpmB;
                IPWFormulaInput rpmRef;

                gfh.AddRegionStart( "Variable allocation" );
				gfh.AddComment( "START of Variable allocation" );
				// Create alias names in context to FDB formula database
				var torqueChannel          = ConfigSetup.GetChannelFormulaInputs( PWChannelType.DigitalTorque )[ 0 ];
				var rpmChannel             = ConfigSetup.GetChannelFormulaInputs( PWChannelType.DigitalSpeed )[ 0 ];
				// Both the raw torque and the mechanical angle are aliases named after Identifier.
				// Note that the angle is taken from the speed channel itself.
				rawTorque                     = gfh.AddAlias( Identifier + ".M_raw",      Identifier, torqueChannel );
				angle                         = gfh.AddAlias( Identifier + ".y_mech",     Identifier, rpmChannel );
				// Pulse channels are read only when the channel implements the digital speed or
				// torque interface. Otherwise these values stay null.
				IPWFormulaInput rpmPulseA     = (rpmChannel as IPWDigitalSpeedChannel)?.A_Pulse_Channel as IPWFormulaInput;
				IPWFormulaInput rpmPulseB     = (rpmChannel as IPWDigitalSpeedChannel)?.B_Pulse_Channel as IPWFormulaInput;
				IPWFormulaInput rpmPulseRef   = (rpmChannel as IPWDigitalSpeedChannel)?.Ref_Pulse_Channel as IPWFormulaInput;
				IPWFormulaInput rawtorquePulse = (torqueChannel as IPWDigitalTorqueChannel)?.Raw_Pulse_Channel as IPWFormulaInput;

				// When the speed channel is a plain formula string input, each missing pulse input
				// is built by replacing the channel name with rpm_A, rpm_B or rpm_Ref.
				if( rpmChannel is FormulaStringInput )
				{
					if( rpmPulseA == null ) rpmPulseA = new FormulaReplaceNameStringInput( rpmChannel, "rpm_A" );
					if( rpmPulseB == null ) rpmPulseB = new FormulaReplaceNameStringInput( rpmChannel, "rpm_B" );
					if( rpmPulseRef == null ) rpmPulseRef = new FormulaReplaceNameStringInput( rpmChannel, "rpm_Ref" );
				}

				rpmA         = gfh.AddAlias( Identifier + ".rpm_A",      Identifier, rpmPulseA );
				rpmB         = gfh.AddAlias( Identifier + ".rpm_B",      Identifier, rpmPulseB );
				rpmRef       = gfh.AddAlias( Identifier + ".rpm_Ref",    Identifier, rpmPulseRef );
				var M_pulse   = gfh.AddAlias( Identifier + ".Torque_Raw", Identifier, rawtorquePulse ); // raw pulses

				gfh.AddComment( "END of Variable allocation" );
				gfh.AddRegionEnd( "Variable allocation" );
				gfh.AddCommentSeperator( GenericFormulaHelper.Seperators.equals );


                #region Generate Instantaneous Cycle formulas
                // torque fluctuation analysis and cycle properties
                IReadOnlyList<IPWFormulaOperation> cycleFormulas = null;
                // These stay null when there is no cycle provider. In that case cycleBasedFormula
                // is null as well and cycle_count reaches the main meter setup as null.
                IPWFormulaInput cycle_interval = null;
                IPWFormulaInput cycle_count = null;

			    // With a null provider, the null-conditional call leaves cycleFormulas null, and
			    // that null is then handed to AddOperations.
			    var cycleBasedFormula = cycleProvider?.GenerateFormulas( database, out cycleFormulas, out cycle_interval, out cycle_count );
                gfh.AddOperations( cycleFormulas );
                
				gfh.AddRegionStart( "Instantaneous Cycle computation" );
				gfh.AddComment( "START of Computing the cycle based signals" );
				
				// The instantaneous time constant is aliased and combined with the provider's
				// cycle interval. The resulting Cycle_Master_inst formula drives the instantaneous
				// torque and speed.
				IPWFormulaInput c_I = gfh.AddAlias( Identifier + ".Instantaneous_time", Identifier, InstantaneousTimeConstant );
				var cycleInstFormula = gfh.AddCycleInterval( Identifier + ".Cycle_Master_inst", Identifier, c_I, cycle_interval );
				
				gfh.AddComment( "END of Computing the cycle based signals" );
				gfh.AddRegionEnd( "Instantaneous Cycle computation" );
				gfh.AddCommentSeperator( GenericFormulaHelper.Seperators.equals );

				#endregion

				#region Speed and Angle calcs
				gfh.AddRegionStart( "Cycle based computations" );
				gfh.AddComment( "START of Computing the cycle based signals" );

				// [t/Nm], according to actual cycle type
				var torque = gfh.AddCycleMean( Identifier + ".M", Identifier, rawTorque, cycleBasedFormula );
				var torqueMean = gfh.AddAverageMean( torque, Identifier, Diagram?.AverageTimeFormulaInput, 
                    Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageSkipFormulaInput );
				var torqueStdDev = gfh.AddAverageStdDev( torque, Identifier, Diagram?.AverageTimeFormulaInput, 
                    Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageBesselCompensationFormulaInput, Diagram?.AverageSkipFormulaInput );
				var torqueFluctuationMean = gfh.AddFluctuationMean( torque, Identifier, 
                    Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationTotalSamplesFormulaInput, Diagram?.FluctuationSkipFormulaInput );
				var torqueFluctuationStdDev = gfh.AddFluctuationStdDev( torque, Identifier, 
                    Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationTotalSamplesFormulaInput, 
                    Diagram?.FluctuationBesselCompensationFormulaInput, Diagram?.FluctuationSkipFormulaInput);

				// [Omega/(rpm)], according to actual cycle type
				var speed = gfh.AddCycleRPM( Identifier + ".n", Identifier, angle, cycleBasedFormula );
				// Speed is the RPM derived from the mechanical angle per provider cycle, and it
				// receives the same four statistics as torque.
				var speed_Mean = gfh.AddAverageMean( speed, Identifier, Diagram?.AverageTimeFormulaInput, 
                    Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageSkipFormulaInput );
				var speed_StdDev = gfh.AddAverageStdDev( speed, Identifier, 
                    Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput, 
                    Diagram?.AverageBesselCompensationFormulaInput, Diagram?.AverageSkipFormulaInput );
				var speed_fluctuationMean = gfh.AddFluctuationMean( speed, Identifier, 
                    Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationTotalSamplesFormulaInput, 
                    Diagram?.FluctuationSkipFormulaInput);
				var speed_fluctuationStdev = gfh.AddFluctuationStdDev( speed, Identifier, 
                    Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationTotalSamplesFormulaInput,
					Diagram?.FluctuationBesselCompensationFormulaInput, Diagram?.FluctuationSkipFormulaInput );

				// also compute instantaneous torque and speed
				var M_inst = gfh.AddCycleMean( Identifier + ".M_inst", Identifier, rawTorque, cycleInstFormula ); //[Nm]
				// The instantaneous values reuse the raw torque and angle, but they are evaluated
				// over the instantaneous cycle instead of the provider's cycle.
				var n_inst = gfh.AddCycleRPM( Identifier + ".n_inst", Identifier, angle, cycleInstFormula ); //[RPM]

				gfh.AddComment( "END of Computing the cycle based signals" );
				gfh.AddRegionEnd( "Cycle based computations" );
				gfh.AddCommentSeperator( GenericFormulaHelper.Seperators.equals );
				#endregion

				#region Power computations
				gfh.AddRegionStart( "Power computations" );
				gfh.AddComment( "START of Computing the mechanical power / Mechanische Leistung" );
				gfh.AddComment( "Note: //  Mechanical power P_mech = 2 x Pi x M x (n/60)  //  in [Nm/s]" );

				//[P2] Torsional moment
				IPWFormulaInput divide = gfh.CreateDivide( speed, 60.0 );
				// The division has no field of its own, so keeping it in the intermediates list
				// keeps a reference until CleanupRTFDBFormulas disposes it.
				intermediateFormulas.Add( divide );
				var power = gfh.AddMultiplication( Identifier + ".P_mech", Identifier, new FormulaNumericalInput( 2.0 ), gfh.CreatePI(), torque, divide );
                
				var power_Mean = gfh.AddAverageMean( power, Identifier, Diagram?.AverageTimeFormulaInput, 
                    Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageSkipFormulaInput );
				var power_StdDev = gfh.AddAverageStdDev( power, Identifier, 
                    Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput, 
                    Diagram?.AverageBesselCompensationFormulaInput, Diagram?.AverageSkipFormulaInput );
				var power_fluctuationMean = gfh.AddFluctuationMean( power, Identifier, 
                    Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationTotalSamplesFormulaInput, 
                    Diagram?.FluctuationSkipFormulaInput );
				var power_fluctuationStdev = gfh.AddFluctuationStdDev( power, Identifier, 
                    Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationTotalSamplesFormulaInput, 
                    Diagram?.FluctuationBesselCompensationFormulaInput, Diagram?.FluctuationSkipFormulaInput);
				// The mechanical power is returned as the active power of this measurement method.
				activePower         = power;

				gfh.AddComment( "END of Computing the mechanical power / Mechanische Leistung" );
				gfh.AddRegionEnd( "Power computations" );
				gfh.AddCommentSeperator( GenericFormulaHelper.Seperators.equals );
				#endregion Power computations

				#region Cleanup & further calcs & settings for operations in list and final list completion

				gfh.AddCommentSeperator( GenericFormulaHelper.Seperators.asterix );

				// we may not dispose of a single output of one of these operations, cause it is referenced 
				// from the Database and used outside the MeasurementMethod. The Database was supposed to 
				// take ownership of the return operations..
				// store all intermediates, which will be disposed at the end of the lifetime
				MeasurementMethod.StoreFormula( ref _intermediates, intermediateFormulas, gfh ); //  most must not be deleted yet

				MeasurementMethod.StoreFormula( ref _torque_raw, rawTorque, gfh );
				MeasurementMethod.StoreFormula( ref _angle_mech, angle, gfh );
				MeasurementMethod.StoreFormula( ref _rpm_A_pulse, rpmA, gfh );	//  disposed
				MeasurementMethod.StoreFormula( ref _rpm_B_pulse, rpmB, gfh );  //  disposed
				MeasurementMethod.StoreFormula( ref _rpm_Ref_pulse, rpmRef, gfh );  //  disposed
				MeasurementMethod.StoreFormula( ref _torque_raw_pulse, M_pulse, gfh );	//  disposed
				MeasurementMethod.StoreFormula( ref _instantaneousTimeConstant_alias, c_I, gfh );	//  disposed
				MeasurementMethod.StoreFormula( ref _cycle_master_inst, cycleInstFormula, gfh );	//  disposed
				
				//  Store the public outputs
				MeasurementMethod.StoreFormula( ref _torque, torque, gfh );
				// These statistics become the public outputs that UpdateOperationProperties and
				// the base class work with.
				MeasurementMethod.StoreFormula( ref _torque_mean, torqueMean, gfh );
				MeasurementMethod.StoreFormula( ref _torque_stddev, torqueStdDev, gfh );
				MeasurementMethod.StoreFormula( ref _torque_fluctuation_mean, torqueFluctuationMean, gfh );
				MeasurementMethod.StoreFormula( ref _torque_fluctuation_stddev, torqueFluctuationStdDev, gfh );
				MeasurementMethod.StoreFormula( ref _speed, speed, gfh );
				MeasurementMethod.StoreFormula( ref _speed_mean, speed_Mean, gfh );
				MeasurementMethod.StoreFormula( ref _speed_stddev, speed_StdDev, gfh );
				MeasurementMethod.StoreFormula( ref _speed_fluctuation_mean, speed_fluctuationMean, gfh );
				MeasurementMethod.StoreFormula( ref _speed_fluctuation_stddev, speed_fluctuationStdev, gfh );
				MeasurementMethod.StoreFormula( ref _torque_inst, M_inst, gfh );
				MeasurementMethod.StoreFormula( ref _speed_inst, n_inst, gfh );

				MeasurementMethod.StoreFormula( ref _power_mech, power, gfh );
				MeasurementMethod.StoreFormula( ref _power_mech_mean, power_Mean, gfh );
				MeasurementMethod.StoreFormula( ref _power_mech_stddev, power_StdDev, gfh );
				MeasurementMethod.StoreFormula( ref _power_mech_fluctuation_mean, power_fluctuationMean, gfh );
				MeasurementMethod.StoreFormula( ref _power_mech_fluctuation_stddev, power_fluctuationStdev, gfh );

				// This must run after the StoreFormula calls, because it reads the fields they
				// have just filled.
				UpdateOperationProperties();
			    
                // Set formula operation signal types
				torque.SignalType = PWSignalType.CycleTorque;
				// Signal types separate cycle-based values (CycleTorque, CycleSpeed) from
				// instantaneous ones (Torque, Speed).
				speed.SignalType = PWSignalType.CycleSpeed;
				angle.SignalType = PWSignalType.Angle;
				
				M_inst.SignalType = PWSignalType.Torque;
				n_inst.SignalType = PWSignalType.Speed;
				power.SignalType = PWSignalType.MechanicalPower;
		
				// Tagging the instantaneous cycle interval as Cycle_Master marks it as the cycle
				// signal of this method.
				cycleInstFormula.SignalType = PWSignalType.Cycle_Master;

				// All collected operations, including comments and regions, are deployed to the
				// database under this method's Identifier.
				database.DeployRegion( Identifier, gfh.Operations, false );

				// determine possible main meter config setups
				var cs = new List<IPWMainMeterConfigSetupInfo>();
				// The main meter options are built from the cycle-based torque, speed and power
				// together with the provider's cycle count.
				AddSingleMechanicalMainMeterConfigSetups( torque, speed, power, cycle_count, ref cs );
				possibleMainMeterConfigSetupInfos = cs;
				#endregion // Cleanup

				// The operations are copied into a new list because the helper that owns the
				// original list is disposed when the using block ends.
				return new List<IPWFormulaOperation>( gfh.Operations ); // returns a list of operations in which results will be dumped.
			}
		}

		#endregion // Overrides
	}
}
