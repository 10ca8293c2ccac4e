/*
 * Describes a torque sensor model loaded from a setup file and answers error and parameter lookups
 * for a chosen nominal torque. ReadFromFile fills arrays, and FillNominalTorqueValues turns the
 * NominalTorque labels into numbers. A numeric torque is matched against those numbers to find the
 * index used for ParasiticLoadEffect, PulsesPerRevolution and Diameter. The linearity and
 * temperature methods instead pick the first table entry whose bound is not below the input.
 * ReadFromFile has to run before any lookup, because the arrays start null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Perception.Win32;
using Perception.Interfaces;
using System.Windows;

namespace Perception.Sheets.MU
{
	public class TorqueSensor : BaseSensor
	{
		#region Private Variables
		TorqueSensorType _torqueSensorType;

		/// <summary>
		/// Nominal torque labels as read, possibly ending in Nm; _nominalTorqueValues holds their
		/// numbers at the same indexes.
		/// </summary>
		string[] _nominalTorque;
		double[] _nominalTorqueValues;
		double[] _nominalTorqueIncrements;

		double[] _temperatureDriftFOut;
		double[] _temperatureOffsetFOut;
		/// <summary>
		/// Step that drift and offset values are divided by; a zero is replaced by 10 the first
		/// time either temperature method uses it.
		/// </summary>
		double _temperatureDriftInterval;

		double[] _longitudinalLimitForce;
		double[] _lateralLimitForce;
		double[] _bendingLimitForce;

		double[] _parasiticLoadEffect;

		double[] _frequency;
		double[] _nonLinearityTorquePercentage;
		double[] _nonLinearityTorque;
		double _sensitivityTolerance;

		/// <summary>
		/// True until ReadFromFile sets it from the file.
		/// </summary>
		bool _speedOption = true;
		string[] _options;
		double[] _speed1;
		double[] _speed2;
		double[] _speed3;

		double _relSDofRepeatabilityFOut;

		/// <summary>
		/// One array of pulse counts per nominal torque index; empty until ReadFromFile fills it.
		/// </summary>
		List<double[]> _pulsesPerRevolution = new List<double[]>();

		double _pulseTolerance;

		double _parasiticLoadEffectFactor;

		double _positionToleranceIncrements;
		double _toleranceSlotWidth;
		double[] _diameter;
		#endregion

		#region Constructors
		/// <summary>
		/// The given type only holds until ReadFromFile, which sets it again from the Model entry.
		/// </summary>
		public TorqueSensor(string name, TorqueSensorType sensortype = TorqueSensorType.T40)
			: base(name)
		{
			//The Torque Snsor files are located at PERCEPTION/Sheets/MUSetup/TorqueSensors folder
			_subFolder = "TorqueSensors";

			_torqueSensorType = sensortype;
		}
		#endregion

		#region Public methods
		public string[] NominalTorque
		{
			get { return _nominalTorque; }
			set { _nominalTorque = value; }
		}
		public double[] NominalTorqueValues
		{
			get { return _nominalTorqueValues; }
			set { _nominalTorqueValues = value; }
		}

		public double[] LongitudinalLimitForce
		{
			get { return _longitudinalLimitForce; }
			set { _longitudinalLimitForce = value; }
		}

		public double[] LateralLimitForce
		{
			get { return _lateralLimitForce; }
			set { _lateralLimitForce = value; }
		}


		public double[] BendingLimitForce
		{
			get { return _bendingLimitForce; }
			set { _bendingLimitForce = value; }
		}


		public double[] ParasiticLoadEffect
		{
			get { return _parasiticLoadEffect; }
			set { _parasiticLoadEffect = value; }
		}


		public double[] Frequency
		{
			get { return _frequency; }
			set { _frequency = value; }
		}

		public string[] Options
		{
			get { return _options; }
			set { _options = value; }
		}

		public double[] Speed1
		{
			get { return _speed1; }
			set { _speed1 = value; }
		}
		public double[] Speed2
		{
			get { return _speed2; }
			set { _speed2 = value; }
		}
		public double[] Speed3
		{
			get { return _speed3; }
			set { _speed3 = value; }
		}
		public bool SpeedOption
		{
			get { return _speedOption; }
			set { _speedOption = value; }
		}

		public double PositionToleranceIncrements
		{
			get { return _positionToleranceIncrements; }
			set { _positionToleranceIncrements = value; }
		}

		public double ToleranceSlotWidth
		{
			get { return _toleranceSlotWidth; }
			set { _toleranceSlotWidth = value; }
		}

		public double[] Diameter
		{
			get { return _diameter; }
			set { _diameter = value; }
		}

		public double[] NominalTorqueIncrements
		{
			get { return _nominalTorqueIncrements; }
			set { _nominalTorqueIncrements = value; }
		}

		public TorqueSensorType TorqueSensorType
		{
			get { return _torqueSensorType; }
			set { _torqueSensorType = value; }
		}

		/// <summary>
		/// Takes the larger magnitude of Mmax and Mmin as a percentage of Mn's magnitude, then
		/// returns the NonLinearityTorque entry of the first band that reaches that percentage,
		/// divided by 100. Example: Mn 100, Mmax 40, Mmin -60 gives 60%; with bands {50, 100},
		/// index 1 is chosen. It returns false and 0 when no band fits or the torque table is
		/// shorter than the bands. An Mn of 0 gives an infinite percentage, so no finite band
		/// matches.
		/// </summary>
		public bool GetLinearityHysteresisError(double Mn, double Mmax, double Mmin, out double dLH)
		{
			double dMMaxMin = Math.Abs(Mmax);
			if (Math.Abs(Mmin) > dMMaxMin)
			{
				dMMaxMin = Math.Abs(Mmin);
			}

			double dpercentage = 100 * dMMaxMin / Math.Abs(Mn);

			for (int i = 0; i < NonLinearityTorquePercentage.Length; i++)
			{
				if (dpercentage <= NonLinearityTorquePercentage[i])
				{
					if (i < NonLinearityTorque.Length)
					{
						dLH = NonLinearityTorque[i] / 100;
						return true;
					}
					else
					{
						dLH = 0;
						return false;
					}
				}
			}
			dLH = 0;
			return false;
		}

		/// <summary>
		/// Finds the first nominal torque that Mn does not exceed and divides the drift value at
		/// that index by the interval. Example: torques {50, 100} and Mn 80 pick index 1, and a
		/// drift of 0.002 with interval 10 gives 0.0002. Returns NaN and false when no drift table
		/// was read, and 0 and false when Mn exceeds every torque.
		/// </summary>
		public bool GetTemperatureDriftError(double Mn, out double dTKC)
		{
			if (TemperatureDriftFOut == null)
			{
				dTKC = double.NaN;
				return false;
			}
			for (int i = 0; i < NominalTorque.Length; i++)
			{
				if (Mn <= MUHelper.ConvertToDouble(NominalTorque[i]))
				{
					if (i < TemperatureDriftFOut.Length)
					{
						// The default is written back into the field, so the interval stays 10 for
						// later calls and for the offset method.
						if (_temperatureDriftInterval == 0)
						{
							//All torque sensor curve are measured with a step of 10 degree
							_temperatureDriftInterval = 10.0;
						}

						dTKC = _temperatureDriftFOut[i] / _temperatureDriftInterval;
						return true;
					}
					else
					{
						dTKC = 0;
						return false;
					}
				}
			}
			dTKC = 0;
			return false;
		}

		/// <summary>
		/// Same lookup as the drift method, but over the offset table, dividing by the same
		/// interval.
		/// </summary>
		public bool GetTemperatureOffsetError(double Mn, out double dTKO)
		{
			if (_temperatureOffsetFOut == null)
			{
				dTKO = double.NaN;
				return false;
			}
			for (int i = 0; i < NominalTorque.Length; i++)
			{
				if (Mn <= MUHelper.ConvertToDouble(NominalTorque[i]))
				{
					if (i < _temperatureOffsetFOut.Length)
					{
						if (_temperatureDriftInterval == 0)
						{
							//All torque sensor curve are measured with a step of 10 degree
							_temperatureDriftInterval = 10.0;
						}

						dTKO = _temperatureOffsetFOut[i] / _temperatureDriftInterval;
						return true;
					}
					else
					{
						dTKO = 0;
						return false;
					}
				}
			}
			dTKO = 0;
			return false;
		}
		#endregion

		#region Properties

		public double[] NonLinearityTorquePercentage
		{
			get { return _nonLinearityTorquePercentage; }
			set { _nonLinearityTorquePercentage = value; }
		}
		public double[] NonLinearityTorque
		{
			get { return _nonLinearityTorque; }
			set { _nonLinearityTorque = value; }
		}


		public double RelSDofRepeatabilityFOut
		{
			get { return _relSDofRepeatabilityFOut; }
			set { _relSDofRepeatabilityFOut = value; }
		}

		public double PulseTolerance
		{
			get { return _pulseTolerance; }
			set { _pulseTolerance = value; }
		}
		public double ParasiticLoadEffectFactor
		{
			get { return _parasiticLoadEffectFactor; }
			set { _parasiticLoadEffectFactor = value; }
		}
		public double[] TemperatureDriftFOut
		{
			get { return _temperatureDriftFOut; }
			set { _temperatureDriftFOut = value; }
		}
		public double[] TemperatureOffsetFOut
		{
			get { return _temperatureOffsetFOut; }
			set { _temperatureOffsetFOut = value; }
		}
		public double TemperatureDriftInterval
		{
			get { return _temperatureDriftInterval; }
			set { _temperatureDriftInterval = value; }
		}
		public double SensitivityTolerance
		{
			get { return _sensitivityTolerance; }
			set { _sensitivityTolerance = value; }
		}


		/// <summary>
		/// Base fields are read first; a failure there or an empty file returns false with the
		/// message from that step.
		/// </summary>
		public override bool ReadFromFile(string inputType, string fileName, out string msg)
		{
			if (!base.ReadFromFile(inputType, fileName, out msg))
			{
				return false;
			}

			string fileContent = MUHelper.GetAllText(inputType, fileName, out msg);
			if (string.IsNullOrEmpty(fileContent))
			{
				return false;
			}

			// The Model entry chooses T40 or T12, ignoring case; any other model falls back to
			// T40.
			string sensorType = MUHelper.GetStringValue("Model", fileContent);
			if (sensorType.Equals("T40", StringComparison.CurrentCultureIgnoreCase))
			{
				_torqueSensorType = TorqueSensorType.T40;
			}
			else if (sensorType.Equals("T12", StringComparison.CurrentCultureIgnoreCase))
			{
				_torqueSensorType = TorqueSensorType.T12;
			}
			else
			{
				_torqueSensorType = TorqueSensorType.T40;
			}

			// A failure in this block is reported through the assertion call and reading goes on,
			// so later fields are still filled and the method still returns true.
			try
			{
				NominalTorque = MUHelper.GetStringValues("NominalTorque", fileContent);
				// Has to follow the NominalTorque assignment, because it converts that array.
				FillNominalTorqueValues();

				NominalTorqueIncrements = MUHelper.GetDoubleValues("NominalTorqueIncrements", fileContent, 1.0);
				TemperatureDriftFOut = MUHelper.GetDoubleValues("TemperatureDriftFOut", fileContent, 0.01);
				TemperatureOffsetFOut = MUHelper.GetDoubleValues("TemperatureOffsetFOut", fileContent, 0.01);
				TemperatureDriftInterval = MUHelper.GetDoubleValue("TemperatureDriftInterval", fileContent, 1.0);

				SensitivityTolerance = MUHelper.GetDoubleValue("SensitivityTolerance", fileContent, 0.01);

				LongitudinalLimitForce = MUHelper.GetDoubleValues("LongitudinalLimitForce_kN", fileContent, 1000);
				LateralLimitForce = MUHelper.GetDoubleValues("LateralLimitForce_kN", fileContent, 1000);
				BendingLimitForce = MUHelper.GetDoubleValues("LimitBendingMoment_Nm", fileContent, 1);

				ParasiticLoadEffect = MUHelper.GetDoubleValues("ParasiticLoadEffect", fileContent, 1);

				Frequency = MUHelper.GetDoubleValues("Frequency", fileContent, 1);


				_pulsesPerRevolution = MUHelper.GetDoubleValuesList("PulsesPerRevolution", fileContent, 1);
			}
			catch (Exception ex)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
			}

			Options = MUHelper.GetStringValues("Options", fileContent);

			// Each speed table is read under its numbered key first and falls back to an
			// alternative named key when that read yields null.
			Speed1 = MUHelper.GetDoubleValues("Speed1", fileContent, 1.0);
			if (Speed1 == null)
			{
				Speed1 = MUHelper.GetDoubleValues("SpeedStandard", fileContent, 1.0);
			}
			Speed2 = MUHelper.GetDoubleValues("Speed2", fileContent, 1.0);
			if (Speed2 == null)
			{
				Speed2 = MUHelper.GetDoubleValues("SpeedHigh", fileContent, 1.0);
			}
			Speed3 = MUHelper.GetDoubleValues("Speed3", fileContent, 1.0);
			if (Speed3 == null)
			{
				Speed3 = MUHelper.GetDoubleValues("SpeedFast", fileContent, 1.0);
			}
			SpeedOption = MUHelper.GetBooleanValue("SpeedOption", fileContent);

			PositionToleranceIncrements = MUHelper.GetDoubleValue("PositionToleranceIncrements", fileContent, 1.0);
			ToleranceSlotWidth = MUHelper.GetDoubleValue("ToleranceSlotWidth", fileContent, 1);
			Diameter = MUHelper.GetDoubleValues("Diameter", fileContent, 1.0);

			NonLinearityTorquePercentage = MUHelper.GetDoubleValues("NonLinearityTorquePercentage", fileContent, 1.0);
			NonLinearityTorque = MUHelper.GetDoubleValues("NonLinearityTorque", fileContent, 1.0);

			RelSDofRepeatabilityFOut = MUHelper.GetDoubleValue("RelSDofRepeatabilityFOut", fileContent, 0.01);

			PulseTolerance = MUHelper.GetDoubleValue("PulseTolerance", fileContent, 1);

			// Clears any message from GetAllText, so a successful read always returns an empty
			// msg.
			msg = string.Empty;
			return true;
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Keeps _nominalTorqueValues the same length and order as NominalTorque, so both share one
		/// index.
		/// </summary>
		void FillNominalTorqueValues()
		{
			 _nominalTorqueValues = new double[this.NominalTorque.Length];
			for (int i = 0; i < NominalTorque.Length; i++)
			{
				this._nominalTorqueValues[i] = this.GetDoubleTorquevalue(this.NominalTorque[i]);
			}
		}
		/// <summary>
		/// Null or empty gives NaN, and a trailing Nm is dropped before conversion, so "10 Nm"
		/// becomes "10 "; the check is case-sensitive, so "nm" is kept.
		/// </summary>
		double GetDoubleTorquevalue(string strValue)
		{
			if (string.IsNullOrEmpty(strValue))
			{
				return double.NaN;
			}

			//For Nominal Torque files the dimension Nm are defined Eg. 10 Nm.
			if (strValue.EndsWith("Nm"))
			{
				strValue = strValue.Substring(0, strValue.Length - 2);
			}
			return MUHelper.ConvertToDouble(strValue);
		}

		/// <summary>
		/// Compares for exact floating-point equality with the converted values and returns -1 when
		/// none matches, so callers should pass a value taken from NominalTorqueValues.
		/// </summary>
		public int GetSelectedNominalTorqueIndex(double nominalTorque)
		{
			for (int i = 0; i < this.NominalTorque.Length; i++)
			{
				if (this._nominalTorqueValues[i] == nominalTorque)
				{
					return i;
				}
			}
			return -1;
		}
		/// <summary>
		/// Compares the raw labels, so "10 Nm" and "10" do not match each other.
		/// </summary>
		public int GetSelectedNominalTorqueIndex(string nominalTorque)
		{
			for (int i = 0; i < this.NominalTorque.Length; i++)
			{
				if (NominalTorque[i] == nominalTorque)
				{
					return i;
				}
			}
			return -1;
		}

		#endregion

		/// <summary>
		/// Returns NaN when the torque is not in the list.
		/// </summary>
		public double GetParasiticLoadEffect(double nominalTorque)
		{
			int index = this.GetSelectedNominalTorqueIndex(nominalTorque);
			if (index == -1)
			{
				return double.NaN;
			}
			return this.GetParasiticLoadEffect(index);
		}
		/// <summary>
		/// Turns the stored percentage into a fraction, so 0.5 becomes 0.005; returns NaN when the
		/// table is missing or the index is out of range.
		/// </summary>
		public double GetParasiticLoadEffect(int index)
		{
			if (ParasiticLoadEffect != null && index >= 0 && index < ParasiticLoadEffect.Length)
			{
				return ParasiticLoadEffect[index] / 100.0;
			}
			return double.NaN;
		}

		/// <summary>
		/// Falls back to the first entry when the torque is unknown or has no entry of its own, and
		/// to 1024 and 128 when no pulse data was read.
		/// </summary>
		internal double[] GetPulsesPerRevolution(double nominalTorque)
		{
			int index = this.GetSelectedNominalTorqueIndex(nominalTorque);
			if (index >= 0 && index < _pulsesPerRevolution.Count)
			{
				return _pulsesPerRevolution[index];
			}

			if (_pulsesPerRevolution.Count > 0)
			{
				return _pulsesPerRevolution[0];
			}
			//Default
			return new double[] { 1024, 128 };
		}

		/// <summary>
		/// Returns NaN when the torque is unknown or no diameter exists at its index.
		/// </summary>
		internal double GetDiameter(double nominalTorque)
		{
			int index = this.GetSelectedNominalTorqueIndex(nominalTorque);
			if (Diameter != null && index >= 0 && index < Diameter.Length)
			{
				return Diameter[index];
			}
			return double.NaN;
		}
	}
}
