/*
 * Holds the storage and stream names that other code uses to find parts of a recording file. It
 * also defines RecordingTime, a comparable point in time made of year, day of year and time within
 * the day. An empty time has year zero.
 */
using System;
using Perception.NSS.Helper;

namespace Perception.PNRF
{
	/// <summary>
	/// Contains the names of the storages and streams used in the recording file.
	/// </summary>
	class PNRFNames
	{
		public static string System            = "System";
		public static string Administration    = "Administration";
		public static string ContinuousDataInfo= "ContinuousDataInfo";
		public static string SweepInfo         = "SweepInfo";
		public static string ContinuousData    = "Continuous Data";
		public static string Sweeps            = "Sweeps";
		public static string Timemarks         = "Timemarks";
		public static string VNorms            = "VNorms";
		public static string TriggerInfo       = "TriggerInfo";
		public static string Linearization     = "Linearization";
		public static string RecordingInfo     = "RecordingInfo.xml";
		public static string MainframeInfo     = "MainframeInfo.xml";
		public static string ChannelInfo       = "ChannelInfo.xml";
		public static string SettingsBlob      = "Settings.blob";
		public static string Settings          = "Settings";
		public static string EngineSettings    = "Settings.xml";
		public static string CompressedEngineSettings
												= "Settings.xmlx";
	}
	public class RecordingTime : IComparable
	{
		/// <summary>
		/// A shared empty instance with year zero, so IsEmpty is true for it.
		/// </summary>
		public static RecordingTime Empty = new RecordingTime(0, 0, 0d);
		public RecordingTime(int year, int day, double time)
        {
			Year = year;
			Day = day;
			Time = time;
        }
		int IComparable.CompareTo(object obj)
        {
			// Non-RecordingTime arguments become null here and are passed on as null.
			return this.CompareTo(obj as RecordingTime);
        }
		public bool IsEmpty => Year == 0;
		public int Year { get; private set; }
		public int Day { get; private set; }
		public double Time { get; private set; }
		public int CompareTo(RecordingTime other)
        {
			// Empty recording times are always after
			if (Year == 0) return 1;
			// When this time is empty it always returns 1. Otherwise an empty other time sorts
			// after this one, so empty times move to the end.
			if (other.Year == 0) return -1;
			// The fields are compared in turn: for example, (2020, 5, 10.0) against (2020, 6, 0.0)
			// is decided by the day and gives -1.
			int result = Year.CompareTo(other.Year);
			if (result != 0) return result;
			result = Day.CompareTo(other.Day);
			if (result != 0) return result;
			return Time.CompareTo(other.Time);
		}
	}
}
