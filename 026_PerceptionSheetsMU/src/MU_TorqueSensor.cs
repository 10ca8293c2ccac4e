/*
 * Computes the combined torque-measurement uncertainty of a T10 or T12 torque sensor for the
 * torque M within a measuring range, storing absolute and relative results in the MU_Base fields.
 * Callers set M, Mnom, the range limits, the temperature change and the irregular-stress
 * percentage before calling Calculate. Both sensor types run identical steps. Datasheet lookups
 * for linearity, temperature drift and offset drift each can fail with a resource message, and six
 * contributions are then combined as the root of the sum of squares. Results are reset first, so
 * any failed call leaves them at zero.
 */
using Perception.Sheets.MU.Properties;
using System;

namespace Perception.Sheets.MU
{
	public class MU_TorqueSensor : MU_Base
	{
		TorqueSensor _torqueSensor;


		double _m;
		double _m_nom;
		double _m_RangeMax;
		double _m_RangeMin;
		double _n;
		double _n_nom;

		public double M
		{
			get { return _m; }
			set { _m = value; }
		}
		public double n
		{
			get { return _n; }
			set { _n = value; }
		}
		public double Mnom
		{
			get { return _m_nom; }
			set { _m_nom = value; }
		}
		public double Nnom
		{
			get { return _n_nom; }
			set { _n_nom = value; }
		}

		public double M_RangeMax
		{
			get { return _m_RangeMax; }
			set { _m_RangeMax = value; }
		}
		public double M_RangeMin
		{
			get { return _m_RangeMin; }
			set { _m_RangeMin = value; }
		}

		public double IrregStress
		{
			get { return _irregStress; }
			set { _irregStress = value; }
		}

		public double DeltaT
		{
			get { return _deltaT; }
			set { _deltaT = value; }
		}

		/// <summary>
		/// Defaults are a temperature change of 12 and an irregular stress of 10 percent.
		/// </summary>
		private double _deltaT = 12;
		private double _irregStress = 10;

		public MU_TorqueSensor(TorqueSensor torqueSensor)
		{
			this._torqueSensor = torqueSensor;
		}

		public bool Calculate(ref string msg, ref string title)
		{
			_uncertainty = 0;
			_uncertaintyRel = 0;

			if (string.IsNullOrEmpty(title))
			{
				title = Resources.IDS_TORQUE_SENSOR_MU_TorqueSensorCalc;
			}

			if (_torqueSensor == null)
			{
				msg = Resources.IDS_TORQUE_SENSOR_MU_NoSensor;
				return false;
			}

			if (_torqueSensor.TorqueSensorType == TorqueSensorType.T10)
			{
				int NIB;

				// NIB doubles the linearity term when the range crosses zero: -50..100 gives a
				// negative product and NIB = 2, while 0..100 or -100..-10 keep NIB = 1.
				if (_m_RangeMax * _m_RangeMin >= 0)
				{
					NIB = 1;
				}
				else
				{
					NIB = 2;
				}
				double lin;
				if (!_torqueSensor.GetLinearityHysteresisError(_m_nom, _m_RangeMax, _m_RangeMin, out lin))
				{
					msg = Resources.IDS_TORQUE_SENSOR_MU_NotFindLinearity;
					return false;
				}
				var SURa = lin * Distribution.Rectangular * NIB * _m_nom;
				// Repeatability scales with the full span, e.g. 150 for -50..100.
				var SURb = _torqueSensor.RelSDofRepeatabilityFOut * (_m_RangeMax - _m_RangeMin);

				double temperatureDriftError;
				if (!_torqueSensor.GetTemperatureDriftError(_m_nom, out temperatureDriftError))
				{
					msg = Resources.IDS_TORQUE_SENSOR_MU_NotFindKCTempDrift;
					return false;
				}
				// Span drift scales with the measured torque M, while the offset drift below
				// scales with the nominal torque.
				var SURc = Distribution.Rectangular * temperatureDriftError * _deltaT * M;


				double temperatureOffsetError;
				if (!_torqueSensor.GetTemperatureOffsetError(_m_nom, out temperatureOffsetError))
				{
					msg = Resources.IDS_TORQUE_SENSOR_MU_NotFindK0Drift;
					return false;
				}
				var SURd = Distribution.Rectangular * temperatureOffsetError * _deltaT * _m_nom;

				var SURe = _torqueSensor.SensitivityTolerance;
				// SURe is the raw tolerance; only the scaled SURf enters the sum.
				var SURf = Distribution.Rectangular * SURe * M;

				// Irregular stress is given in percent, so the default 10 becomes 0.1.
				var SURg = _torqueSensor.GetParasiticLoadEffect(_m_nom) * Distribution.Rectangular * _irregStress / 100 * _m_nom;

				_uncertainty = Math.Sqrt(Math.Pow(SURa, 2) + Math.Pow(SURb, 2) + Math.Pow(SURc, 2) + Math.Pow(SURd, 2) + Math.Pow(SURf, 2) + Math.Pow(SURg, 2));
				// The relative value divides by M; M = 0 yields infinity or NaN.
				_uncertaintyRel = _uncertainty / M;
			}
			else if (_torqueSensor.TorqueSensorType == TorqueSensorType.T12)
			{
				int NIB;

				if (_m_RangeMax * _m_RangeMin >= 0)
				{
					NIB = 1;
				}
				else
				{
					NIB = 2;
				}
				double lin;
				if (!_torqueSensor.GetLinearityHysteresisError(_m_nom, _m_RangeMax, _m_RangeMin, out lin))
				{
					msg = Resources.IDS_TORQUE_SENSOR_MU_NotFindLinearity;
					return false;
				}
				var SURa = lin * Distribution.Rectangular * NIB * _m_nom;
				var SURb = _torqueSensor.RelSDofRepeatabilityFOut * (_m_RangeMax - _m_RangeMin);

				double temperatureDriftError;
				if (!_torqueSensor.GetTemperatureDriftError(_m_nom, out temperatureDriftError))
				{
					msg = Resources.IDS_TORQUE_SENSOR_MU_NotFindKCTempDrift;
					return false;
				}
				var SURc = Distribution.Rectangular * temperatureDriftError * _deltaT * M;


				double temperatureOffsetError;
				if (!_torqueSensor.GetTemperatureOffsetError(_m_nom, out temperatureOffsetError))
				{
					msg = Resources.IDS_TORQUE_SENSOR_MU_NotFindK0Drift;
					return false;
				}
				var SURd = Distribution.Rectangular * temperatureOffsetError * _deltaT * _m_nom;

				var SURe = _torqueSensor.SensitivityTolerance;
				var SURf = Distribution.Rectangular * SURe * M;

				var SURg = _torqueSensor.GetParasiticLoadEffect(_m_nom) * Distribution.Rectangular * _irregStress / 100 * _m_nom;

				_uncertainty = Math.Sqrt(Math.Pow(SURa, 2) + Math.Pow(SURb, 2) + Math.Pow(SURc, 2) + Math.Pow(SURd, 2) + Math.Pow(SURf, 2) + Math.Pow(SURg, 2));
				_uncertaintyRel = _uncertainty / M;
			}
			else
			{
				msg = Resources.IDS_TORQUE_SENSOR_MU_NotSupported;
				return false;
			}
			return true;
		}

		/// <summary>
		/// Rounds a percentage up to the 20, 60 or 100 bucket, e.g. 45 becomes 60; values above 100
		/// are returned unchanged.
		/// </summary>
		private double GetPercentage(double Percent)
		{
			if (Percent <= 20)
			{
				return 20;
			}
			else if (Percent <= 60)
			{
				return 60;
			}
			else if (Percent <= 100)
			{
				return 100;
			}
			return Percent;
		}
	}


}
