/*
 * Splits a comma-separated PTP quality string once and exposes its fields by position. Field 0 is
 * the grandmaster ID, 1 the numeric sync mode, 2 the time scale flags, 3 the UTC offset, 4 the
 * UtcOffsetUsed value and 5 the master offset. A getter whose field is missing returns an empty
 * string, or Undefined for the sync mode.
 */
using System.Collections.Generic;
using System.Linq;
using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.CommonApi.APIWrapper.Interfaces.Enums;

namespace Perception.CommonApi.APIWrapper
{
	/// <summary>
	/// Wrapper for PTP time source quality.
	/// </summary>
    internal class WPtpTimeSourceQuality : IPtpTimeSourceQuality
    {
		private List<string> m_splitQualityString;

		public WPtpTimeSourceQuality(string qualityString)
		{
			// Split keeps empty fields, so "a,,c" gives three entries with an empty middle one,
			// and an empty string gives a single empty entry. A null string throws here.
			m_splitQualityString = qualityString.Split(new[] { ',' }).ToList();
		}

		public string GrandmasterID
		{
			get
			{
				if (m_splitQualityString.Count < 1) return string.Empty;
				return m_splitQualityString[0];
			}
		}

		public string MasterOffset
		{
			get
			{
				if (m_splitQualityString.Count < 6) return string.Empty;
				return m_splitQualityString[5];
			}
		}

		public EPtpSyncModeType PtpSyncMode
		{
			get
			{
				if (m_splitQualityString.Count < 2) return EPtpSyncModeType.Undefined;
				// The field must be an integer: "2" casts to enum value 2, while a non-numeric or
				// empty field makes int.Parse throw FormatException.
				return (EPtpSyncModeType)int.Parse(m_splitQualityString[1]);
			}
		}

		public string TimeScaleFlags
		{
			get
			{
				if (m_splitQualityString.Count < 3) return string.Empty;
				return m_splitQualityString[2];
			}
		}

		public string UtcOffset
		{
			get
			{
				if (m_splitQualityString.Count < 4) return string.Empty;
				return m_splitQualityString[3];
			}
		}

		public string UtcOffsetUsed
		{
			get
			{
				if (m_splitQualityString.Count < 5) return string.Empty;
				return m_splitQualityString[4];
			}
		}
	}
}
