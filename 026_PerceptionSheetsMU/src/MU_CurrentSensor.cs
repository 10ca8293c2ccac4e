/*
 * Computes the statistical uncertainty of a current sensor at input current Iin, and for one
 * sensor family also its systematic error. Callers set the public inputs first: frequency, phase
 * angle Fi, months since calibration, temperature change, noise bandwidth and Iin. They then call
 * Calculate, which resets all four results and fills them according to the runtime type of the
 * wrapped sensor. The getters and ToString only report the last run. LEM and BELROFENSensor have
 * their own branches.
 */
using Perception.Sheets;
using Perception.Sheets.MU.Properties;
using System;

namespace Perception.Sheets.MU
{
	public class MU_CurrentSensor
	{
		private double _deltaT = 12;
		private double _timeInMonths_CT = 12;
		private double _f = 50;
		private double _fc = 500000;

		private BaseVoltageCurrentSensor _currentSensor;
		private double _Iin;
		private double _fi;

		public override string ToString()
		{
			string msg = "Current Sensor Calculator" + Environment.NewLine;
			msg += " Current sensor = " + _currentSensor?.Name;
			msg += Environment.NewLine + string.Format(" TimeInMonths_CT = {0}", this._timeInMonths_CT);
			msg += Environment.NewLine + string.Format(" DeltaT = {0}", this._deltaT);
			msg += Environment.NewLine + string.Format(" F = {0} Hz", this._f);
			msg += Environment.NewLine + string.Format(" Fc = {0} Hz", this._fc);
			msg += Environment.NewLine + string.Format(" Iin = {0}", this._Iin);
			msg += Environment.NewLine + string.Format(" Fi = {0}", this._fi);
			msg += Environment.NewLine + string.Format(" StatisticalError = {0}", this._statisticalError);
			msg += Environment.NewLine + string.Format(" SystematicError = {0}", this._systematicError);
			msg += Environment.NewLine + string.Format(" StatisticalErrorRel = {0}", this._statisticalErrorRel);
			msg += Environment.NewLine + string.Format(" SystematicErrorRel = {0}", this._systematicErrorRel);  
			return msg;
		}
		public double F
		{
			get { return _f; }
			set { _f = value; }
		}
		public double Fi
		{
			get { return _fi; }
			set { _fi = value; }
		}

		public double TimeInMonths_CT
		{
			get { return _timeInMonths_CT; }
			set { _timeInMonths_CT = value; }
		}

		public double DeltaT
		{
			get { return _deltaT; }
			set { _deltaT = value; }
		}

		public double Fc
		{
			get { return _fc; }
			set { _fc = value; }
		}

		public double Iin
		{
			get { return _Iin; }
			set { _Iin = value; }
		}

		public double StatisticalError
		{
			get { return _statisticalError; }
		}

		public double SystematicError
		{
			get { return _systematicError; }
		}

		public double StatisticalErrorRel
		{
			get { return _statisticalErrorRel; }
		}

		public double SystematicErrorRel
		{
			get { return _systematicErrorRel; }
		}

		private double _statisticalError;
		private double _systematicError;
		private double _statisticalErrorRel;
		private double _systematicErrorRel;

		public MU_CurrentSensor(BaseVoltageCurrentSensor currentSensor)
		{
			_currentSensor = currentSensor;
		}
		/// <summary>
		/// Returns false only when no sensor is set, and writes msg only then; title gets a default
		/// resource text only when the caller passes null or empty.
		/// </summary>
		public bool Calculate(ref string msg, ref string title)
		{
			if (string.IsNullOrEmpty(title))
			{
				title = Resources.IDS_MU_Current_Sensor_Calculation_Title;
			}

			_statisticalError = 0;
			_systematicError = 0;

			_statisticalErrorRel = 0;
			_systematicErrorRel = 0;
			if (_currentSensor == null)
			{
				msg = Resources.IDS_MU_Current_Sensor_Calculation_No_Sensor;
				return false;
			}
			// Is, the sensor's DC range maximum, scales most contributions, so they are full-scale
			// terms that do not depend on Iin.
			var Is = _currentSensor.RangeMax_DC;

			if (_currentSensor is LEM)
			{
				LEM l = _currentSensor as LEM;
				var SURa = l.Lin * Distribution.Rectangular * Is;
				var SURb = l.ElecOff * Distribution.Rectangular * 1E-6 * Is;
				// Noise is read at the bandwidth Fc and scaled by the secondary DC range, not by
				// Is.
				var SURd = l.GetNoiseLevel(_fc) * Distribution.Rectangular * 1E-6 * l.RangeSecondary_DC;
				var SURe = l.OffStab * _timeInMonths_CT * Distribution.Rectangular * Is;

				_statisticalError = MUHelper.SQRT(SURa, SURb, SURd, SURe, 0, 0);

				// Relative values divide by Iin; if Iin is left at 0, double arithmetic gives
				// infinity or NaN.
				_statisticalErrorRel = _statisticalError / _Iin;
				// The LEM branch leaves both systematic results at zero.
				return true;
			}
			else if (_currentSensor is BELROFENSensor)
			{
				BELROFENSensor h = _currentSensor as BELROFENSensor;

				var SURa = h.Lin * Distribution.Rectangular * Is;
				var SURb = h.OffCurr * Distribution.Rectangular * Is;
				var SURc = h.OffTemp * _deltaT * Distribution.Rectangular * Is;
				var SURd = h.GetNoiseLevel(_fc) * 1E-6 * h.CurrentFactor * h.RangeSecondary_DC;
				var SURe = h.OffStab * _timeInMonths_CT * Distribution.Rectangular * Is;

				_statisticalError = MUHelper.SQRT(SURa, SURb, SURc, SURd, SURe, 0);
				_statisticalErrorRel = _statisticalError / _Iin;

				// The systematic error is computed only for a positive frequency; otherwise it
				// stays zero and the call still succeeds.
				if (_f > 0)
				{
					// Multiplying by Iin and then dividing by Iin leaves amplitude error ×
					// Rectangular / 100, a fraction taken from a percent value.
					var SUaf = h.GetAmplitudeError(_f) * Distribution.Rectangular * _Iin / 100.0 / Iin;
					var SUpf = h.GetPhaseError(_f) * Distribution.Rectangular;

					// The phase error in degrees becomes radians through π/180 and is weighted by
					// tan(Fi), which Math.Tan reads in radians; with Fi = 0 this term is 0 and
					// only the amplitude part remains.
					var SUcf = Math.Tan(_fi) * SUpf * Math.PI / 180.0;
					// The two parts are added as absolute values, not combined in quadrature.
					_systematicErrorRel = Math.Abs(SUaf) + Math.Abs(SUcf);
					_systematicError = _systematicErrorRel * _Iin;
					return true;
				}
				else
				{
					return true;
				}
			}
			// Any other sensor type succeeds with every result at zero.
			return true;
		}

	}


}
