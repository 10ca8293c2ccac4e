/*
 * Holds one sensor's settings read from a setup file and stores its files under the LEMS
 * subfolder. The base class reads the shared fields first, then this class reads ElecOff from the
 * same file text.
 */
using Perception.Win32;
using Perception.Interfaces;
using System.Windows.Forms;

namespace Perception.Sheets.MU
{
	public class LEM : BaseVoltageCurrentSensor
	{
		#region Private Variables
		double _elecOff;
		#endregion

		#region Properties
		public double ElecOff
		{
			get { return _elecOff; }
			set { _elecOff = value; }
		}
		#endregion

		#region Constructors
		public LEM(string name)
			: base(name)
		{
			_subFolder = "LEMS";
		}
		#endregion

		#region Public methods

		public override bool ReadFromFile(string inputType, string fileName, out string msg)
		{
			// Base parsing must succeed first; if it fails, msg keeps the base message and ElecOff
			// keeps its previous value.
			if (!base.ReadFromFile(inputType, fileName, out msg))
			{
				return false;
			}

			string fileContent = MUHelper.GetAllText(inputType, fileName, out msg);
			if (string.IsNullOrEmpty(fileContent))
			{
				return false;
			}


      ElecOff = MUHelper.GetDoubleValue("ElecOff", fileContent, 1);
			// Clears any message left by GetAllText, so a successful read always returns an empty
			// msg.
			msg = string.Empty;

			return true;
		}
		#endregion
	}
}
