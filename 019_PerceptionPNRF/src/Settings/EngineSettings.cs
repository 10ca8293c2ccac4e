/*
 * Settings entry for the engine settings stream, which belongs to no particular mainframe.
 */
using System.Collections.Generic;

namespace Perception.PNRF.Settings
{
	class EngineSettings : SettingsStream
	{
		public EngineSettings(NSS.INSSStream stream)
			: base(stream)
		{ }
		protected override SettingsInfoType SettingsType
		{
			get { return SettingsInfoType.Engine; }
		}
		protected override IReadOnlyList<string> MainframeNames
		{
			// A new empty list on every call, because engine settings name no mainframe.
			get { return new List<string>(); }
		}
	}
}
