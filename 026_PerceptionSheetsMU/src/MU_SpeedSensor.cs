/*
 * Computes the speed-measurement uncertainty of a torque sensor's built-in speed channel and
 * stores it in the MU_Base uncertainty fields. Calculate resets both results first. It then fails
 * with a resource message when no sensor is set, when the sensor lacks the speed option, or when
 * its type is neither T10 nor T12. Each of these failures leaves the results at zero.
 */
using Perception.Sheets.MU.Properties;

namespace Perception.Sheets.MU
{
	public class MU_SpeedSensor : MU_Base
	{
		TorqueSensor _torqueSpeedSensor;
		double _n;
		double _n_nom;
		double _m_nom;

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
		public int MechanicalSpeedIncrements
		{
			get { return _mechanicalSpeedIncrements; }
			set { _mechanicalSpeedIncrements = value; }
		}

		private int _mechanicalSpeedIncrements = 1024;

		public MU_SpeedSensor(TorqueSensor torqueSpeedSensor)
		{
			_torqueSpeedSensor = torqueSpeedSensor;
		}

		public bool Calculate(ref string msg, ref string title)
		{
			_uncertainty = 0;
			_uncertaintyRel = 0;

			if (string.IsNullOrEmpty(title))
			{
				title = Resources.IDS_SPEED_SENSOR_MU_SpeedSensorCalcultion;
			}

			if (_torqueSpeedSensor == null)
			{
				msg = Resources.IDS_SPEED_SENSOR_MU_NoSensor;
				return false;
			}

			if (!_torqueSpeedSensor.SpeedOption)
			{
				msg = Resources.IDS_SPEED_SENSOR_MU_NoSpeedMeasuring;
				return false;
			}

			if (_torqueSpeedSensor.TorqueSensorType == TorqueSensorType.T10)
			{
				if (double.IsNaN(_mechanicalSpeedIncrements) && _mechanicalSpeedIncrements != 0)
				{
					msg = Resources.IDS_SPEED_SENSOR_MU_SpeedIncZero;
					return false;
				}
				// For T10, the absolute term comes from the pulse tolerance, and the relative
				// value divides it by 360.
				var SUfan = Distribution.Rectangular * _torqueSpeedSensor.PulseTolerance;
				var SUn = SUfan / 360.0;
				_uncertainty = SUfan;
				_uncertaintyRel = SUn;
				return true;
			}
			else if (_torqueSpeedSensor.TorqueSensorType == TorqueSensorType.T12)
			{
				if (double.IsNaN(_mechanicalSpeedIncrements) && _mechanicalSpeedIncrements != 0)
				{
					msg = Resources.IDS_SPEED_SENSOR_MU_SpeedIncZero;
					return false;
				}
				var U = _torqueSpeedSensor.PositionToleranceIncrements;
				var h = _torqueSpeedSensor.ToleranceSlotWidth;
				// For T12, the position and slot-width tolerances are summed linearly before
				// scaling. The result is divided by the diameter the sensor reports for the
				// nominal torque, so Mnom must be set before Calculate.
				var SUTol = U + h;
				var SSDbu = _torqueSpeedSensor.GetDiameter(_m_nom);
				var SUt = Distribution.Rectangular * SUTol;
				var SUn = SUt / SSDbu;

				_uncertainty = SUt;
				_uncertaintyRel = SUn;
				return true;
			}
			else
			{
				msg = Resources.IDS_SPEED_SENSOR_MU_UnknownSensorType;
				return false;
			}
		}
	}
}
