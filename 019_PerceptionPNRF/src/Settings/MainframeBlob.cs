/*
 * Settings entry for one mainframe's settings blob, tagged with the network name of that
 * mainframe.
 */
using System.Collections.Generic;

namespace Perception.PNRF.Settings
{
	class MainframeBlob : SettingsStream, ISettingsInfo
	{
		NSS.INSSStream _stream;
		/// <summary>
		/// Always holds exactly one name, the network name passed to the constructor.
		/// </summary>
		List<string> _names = new List<string>();
		public MainframeBlob(string networkName, NSS.INSSStream stream)
			: base(stream)
		{
			_names.Add(networkName);
			_stream = stream;
		}
		protected override SettingsInfoType SettingsType
		{
			get { return SettingsInfoType.MainframeBlob; }
		}
		protected override IReadOnlyList<string> MainframeNames
		{
			get { return _names; }
		}
	}
}
