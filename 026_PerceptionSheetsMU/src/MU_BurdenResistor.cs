/*
 * Estimates the uncertainty contributions of a burden resistor from its datasheet values and an
 * operating temperature range. Each error term has a relative form, read or derived from the
 * wrapped BurdenResistor, and an absolute form scaled by its resistance. The absolute terms are
 * combined into a statistical uncertainty. That result is merged with a current sensor's relative
 * uncertainty and scaled by resistance times current times a factor, while a CT total relative
 * error follows a parallel systematic path. Every value is recomputed on each read from the
 * constructor arguments.
 */
using System;
using System.Linq;
using Perception.Core.Conversion;

namespace Perception.Sheets.MU
{
	public class MU_BurdenResistor
	{
		private double _operatingTemperaturMin_K = 35;
		private double _operatingTemperaturMax_K = 35;

		private BurdenResistor _resistor;

		public MU_BurdenResistor(BurdenResistor burdenResistor, double operatingTemperatureMin_K, double operatingTemperatureMax_K)
		{
			this._resistor = burdenResistor;
			this._operatingTemperaturMin_K = operatingTemperatureMin_K;
			this._operatingTemperaturMax_K = operatingTemperatureMax_K;
		}

		public double Rel_AmplitudeError => _resistor.AmplitudeError;

		/// <summary>
		/// Amplitude, linearity and load-life values are treated as percent, hence the division by
		/// 100; for example, 0.1 on a resistance of 50 gives 0.05.
		/// </summary>
		public double Abs_AmplitudeError => Rel_AmplitudeError * _resistor.Resistance / 100;

		public double Rel_TemperatureCoefficientError
		{
			get
			{
				// Worst case over the range: if the specified temperature converts to 300 K and
				// the range is 280..330 K, the deviations are 20 and 30, so 30 is used; a
				// coefficient of 50 then gives 50·30·1e-6 = 0.0015.
				double temperature_K = Temperature.ConvertCelsiusToKelvin(this._resistor.SpecifiedTemperature);
				double deviationMin_K = Math.Abs(_operatingTemperaturMin_K - temperature_K);
				double deviationMax_K = Math.Abs(_operatingTemperaturMax_K - temperature_K);
				double maxDevitation_K = Math.Max(deviationMin_K, deviationMax_K);
				return _resistor.TemperatureCoefficient * maxDevitation_K * 0.000001;  // in ppm/K --> 1/K
			}
		}
		/// <summary>
		/// There is no division by 100 here, because the relative temperature term is already a
		/// fraction after the ppm conversion.
		/// </summary>
		public double Abs_TemperatureCoefficientError => Rel_TemperatureCoefficientError * _resistor.Resistance;

		public double Rel_LinearityError => _resistor.LinearityError;
		public double Abs_LinearityError => Rel_LinearityError * _resistor.Resistance / 100;

		public double Rel_LoadLifeStabilityError => _resistor.LoadLifeStability;
		public double Abs_LoadLifeStabilityError => Rel_LoadLifeStabilityError * _resistor.Resistance / 100;


		/// <summary>
		/// The two trailing zeros fill unused input slots of MUHelper.SQRT.
		/// </summary>
		public double Abs_TotalStatisticalUncertainty => MUHelper.SQRT(Abs_AmplitudeError, Abs_TemperatureCoefficientError, Abs_LinearityError, Abs_LoadLifeStabilityError, 0, 0);
		public double Rel_TotalStatisticalUncertainty => Abs_TotalStatisticalUncertainty / _resistor.Resistance;

		public double GetRel_VoltageDropUncertainty(double currentSensorStatisticalUncertainty) 
			=> MUHelper.SQRT(Rel_TotalStatisticalUncertainty, currentSensorStatisticalUncertainty, 0, 0, 0, 0);

		public double GetAbs_VoltageDropUncertainty(double current, double CurrentFactor, double currentSensorStatisticalUncertainty)
		{
			var voltage = current * CurrentFactor;  // in Vrms
			var burden = _resistor.Resistance * voltage;  // in VA

			return GetRel_VoltageDropUncertainty(currentSensorStatisticalUncertainty) * burden;
		}


		/// <summary>
		/// von CT Teilgerätebrief, Kapitel "Anhang 4: Burden Direktrechnung"
		/// </summary>
		public double GetRel_SystematicError(double totalRelativeErrorCT) => Math.Abs(totalRelativeErrorCT);

		public double GetAbs_SystematicError(double totalRelativeErrorCT, double current, double CurrentFactor)
		{
			var SURbRel = GetRel_SystematicError(totalRelativeErrorCT);

			var voltage = current * CurrentFactor;  // in Vrms
			var burden = _resistor.Resistance * voltage;  // in VA

			var SURbAbs = SURbRel * burden;

			return SURbAbs;
		}
	}
}
