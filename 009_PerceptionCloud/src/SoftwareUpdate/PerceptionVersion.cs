using System;

namespace Perception.Cloud.SoftwareUpdate
{
	/// <summary>
	/// A program version such as "8.64.24113" or "7.02.0015", compared part by part as numbers.
	/// </summary>
	public class PerceptionVersion : IComparable<PerceptionVersion>
	{
		private readonly string m_Text;

		private readonly Version m_Version;

		/// <summary>
		/// Reads a version of two to four numbers separated by dots; other text throws.
		/// </summary>
		public PerceptionVersion(string version)
		{
			m_Text = version;
			m_Version = Version.Parse(version);
		}

		public int CompareTo(PerceptionVersion other)
		{
			return other == null ? 1 : m_Version.CompareTo(other.m_Version);
		}

		public static bool operator >(PerceptionVersion left, PerceptionVersion right)
		{
			return left != null && left.CompareTo(right) > 0;
		}

		public static bool operator <(PerceptionVersion left, PerceptionVersion right)
		{
			return right > left;
		}

		public override string ToString()
		{
			return m_Text;
		}
	}
}
