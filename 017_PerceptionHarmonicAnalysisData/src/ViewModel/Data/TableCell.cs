/*
 * Wraps one order entry and a unit string as a table row whose InformationValue formats the
 * entry's Amplitude followed by the unit. A null entry formats NaN instead.
 */
using System;
using Perception.HarmonicAnalysis.Data.Interfaces;
using Perception.Core.Conversion;

namespace Perception.HarmonicAnalysis.Data.ViewModel.Data
{
    public class TableCell
    {
        /// <summary>
        /// Units are fixed at construction, so TableRows builds fresh cells to show new units.
        /// </summary>
        public TableCell(IOrderInfo orderInfo, string units)
        {
            _info = orderInfo;
            _units = units;
        }

        #region Table Bindings
        public string InformationValue
        {
            get
            {
                double value = double.NaN;
                if (_info != null)
                {
                    value = _info.Amplitude;
                }
                return $"{FloatingPoint.ConvertDoubleToString(value, 4, _units)}{_units}";
            }
        }

        #endregion Table Bindings
        
        private IOrderInfo _info;
        private string _units = String.Empty;
    }
}
