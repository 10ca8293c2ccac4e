/*
 * Base for settings entries backed by one stream. It exposes ISettingsInfo through explicit
 * members that forward to protected abstract properties. Subclasses supply only the type and the
 * mainframe names.
 */
using System.Collections.Generic;
using Perception.NSS;

namespace Perception.PNRF.Settings
{
	abstract class SettingsStream : ISettingsInfo
	{
		INSSStream _stream;
		public SettingsStream(INSSStream stream)
		{
			_stream = stream;
		}
		SettingsInfoType ISettingsInfo.SettingsType
		{
			get { return SettingsType; }
		}
		IReadOnlyList<string> ISettingsInfo.MainframeNames
		{
			get { return MainframeNames; }
		}
		byte[] ISettingsInfo.Settings
		{
			get
			{
				// Each access rereads the whole stream from its start into a new array, sized by
				// the stream length that GetInfo reports.
				long size = 0; int chunkSize;
				string dummy = null; nssFlags flags = default(nssFlags); long modDate = 0;
				_stream.GetInfo(ref dummy, ref flags, ref size, ref modDate);
				byte[] result = new byte[size];
				_stream.Seek(0, nssSeekFlags.nssSEEK_SET, out _);
				// The length is cast to int, so the read covers the whole stream only while its
				// size fits in an int.
				_stream.Read(result, (int)size, out chunkSize);
				return result;
			}
		}
		protected abstract SettingsInfoType SettingsType
		{
			get;
		}
		protected abstract IReadOnlyList<string> MainframeNames
		{
			get;
		}
	}
}
