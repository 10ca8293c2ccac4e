/*
 * Computes the torque and speed uncertainty caused by the recorder's counter clock when torque and
 * speed arrive as frequency signals. Callers set M, n, Mnom, the torque centre frequency, the
 * encoder increments per revolution and the measuring time, then call Calculate. Only the GN42 and
 * GN610 recorder models are handled. Torque maps linearly onto frequency, so that ±Mnom spans half
 * to one-and-a-half times the centre frequency.
 */
using Perception.Sheets;
using Perception.Sheets.MU.Properties;
using System;

namespace Perception.Sheets.MU
{
	public class MU_MechanicalAmplifier
	{
		public double MeasuringTime
		{
			get { return _measuringTime; }
			set { _measuringTime = value; }
		}
		RecorderModel _selectedRecorderModel;
		public RecorderModel SelectedRecorderModel
		{
			get { return _selectedRecorderModel; }
			set { _selectedRecorderModel = value; }
		}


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

		public int MechanicalSpeedIncrements
		{
			get { return _mechanicalSpeedIncrements; }
			set { _mechanicalSpeedIncrements = value; }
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

		public double FreqTorque
		{
			get { return _freqTorque; }
			set { _freqTorque = value; }
		}


		public double UncertaintyTorque
		{
			get { return _UncertaintyTorque; }
		}

		public double UncertaintyTorqueRel
		{
			get { return _UncertaintyTorqueRel; }
		}

		public double UncertaintySpeed
		{
			get { return _UncertaintySpeed; }
		}

		public double UncertaintySpeedRel
		{
			get { return _UncertaintySpeedRel; }
		}


		double _m;
		double _m_nom;
		double _n;
		double _n_nom;
		double _freqTorque = 60000;

		int _mechanicalSpeedIncrements = 1024;

		double _UncertaintyTorque;
		double _UncertaintyTorqueRel;

		double _UncertaintySpeed;
		double _UncertaintySpeedRel;
		double _measuringTime;

		double _fmax;
		double _fmin;
		public MU_MechanicalAmplifier(RecorderModel model)
		{
			_selectedRecorderModel = model;
		}

		public bool Calculate(ref string msg, ref string title)
		{
			// Example with the default 60000 Hz and Mnom = 100: fmax is 90000, fmin is 30000, and
			// a = 60000 / 200 = 300 Hz per torque unit. Because a is computed before any check,
			// Mnom = 0 makes it infinite.
			_fmax = 1.5 * _freqTorque;
			_fmin = 0.5 * _freqTorque;

			double a = (_fmax - _fmin) / (2 * _m_nom);

			_UncertaintyTorque = 0;
			_UncertaintyTorqueRel = 0;

			_UncertaintySpeed = 0;
			_UncertaintySpeedRel = 0;

			if (string.IsNullOrEmpty(title))
			{
				title = Resources.IDS_MU_Amplifier_Calculation;
			}

			if (_selectedRecorderModel == RecorderModel.GN42 || _selectedRecorderModel == RecorderModel.GN610)
			{
				if (double.IsNaN(_freqTorque))
				{
					msg = Resources.IDS_MU_MechanicalAmplifier_TorqueFreqUndefined;
					return false;
				}
				if (double.IsNaN(_mechanicalSpeedIncrements))
				{
					msg = Resources.IDS_MU_MechanicalAmplifier_SpeedIncrementsUndefined;
					return false;
				}


				// torque 
				var tau_clk_1 = 50e-9;  // s
				// With a = 300 and M = 50, the torque frequency is 15000 + 60000 = 75000 Hz.
				var fior = a * M + _freqTorque;  // in Hz
				// Counts whole periods in the measuring time; a time shorter than this floors to 0
				// and the call fails, e.g. 1e-5 at 75000 Hz gives floor(0.74999) = 0.
				var T0rror = Math.Floor((fior - 1) * MeasuringTime);  // s
				if (T0rror == 0.0)
				{
					msg = string.Format("Measuring time {0} is too short for calculating the uncertainty of torque related to the frequency input", this.MeasuringTime);
					return false;
				}
				var SUftor = fior * tau_clk_1 * Distribution.Rectangular / T0rror;
				// Dividing by a turns the frequency uncertainty back into torque units; dividing
				// by M then gives the relative value.
				var SUfdro = SUftor * fior / a;
				var SUMnorm = SUfdro / M;


				// Torque results are stored before the speed check, so a later speed failure
				// returns false but keeps these torque values.
				_UncertaintyTorque = SUfdro;
				_UncertaintyTorqueRel = SUMnorm;

				// speed 

				var whlor = _mechanicalSpeedIncrements * n / 60.0;
				// The pulse rate is increments × n / 60, e.g. 1024 × 3000 / 60 = 51200 Hz, and the
				// same zero-count rule applies to it.
				var T0wrror = Math.Floor((whlor - 1) * MeasuringTime);
				if (T0wrror == 0.0)
				{
					msg = string.Format("Measuring time {0} is too short for calculating the uncertainty of speed related to the frequency input", this.MeasuringTime);
					return false;
				}
				var SUftwr = whlor * tau_clk_1 * Distribution.Rectangular / T0wrror;
				var SUfdrw = SUftwr * whlor;
				// Multiplying by 60 and dividing by the increments converts the pulse-rate
				// uncertainty back into the speed units of n.
				var SUn = 60 * SUfdrw / _mechanicalSpeedIncrements;
				var SUNNorm = SUftwr;

				_UncertaintySpeed = SUn;
				_UncertaintySpeedRel = SUNNorm;

			}
			else
			{
				msg = Resources.IDS_UnsupportedRecorderModel;
				return false;
			}

			return true;
		}
	}


}
