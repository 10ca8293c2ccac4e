using System;
using System.Text;
using Perception.Win32;

namespace Perception.Driver.CommonAPI
{
	internal class IniFile
	{
		private string m_strFile;

		public IniFile(String strFile)
		{
			m_strFile = strFile;
		}

		#region Safe reading File methods

		/// <summary>
		/// gets string value with given section and key name, trimmed of null characters
		/// </summary>
		/// <param name="section">the section</param>
		/// <param name="keyname">the key</param>
		/// <param name="stringValue">if not found remains unchanged</param>
		/// <returns>if key found</returns>
		internal bool GetStringValue(String section, String keyname, ref String stringValue)
		{
			StringBuilder temp = new StringBuilder(255);
			// The current value is passed as the default, so a missing key yields the caller's
			// value and the buffer limits results to 254 characters.
			int i = Kernel32.GetPrivateProfileString(section, keyname, stringValue, temp, 255, m_strFile);
			if (i > 0)
			{
				stringValue = temp.ToString().Trim('\0');
			}

			// Zero means nothing was copied, which also covers a key present with an empty value.
			return i > 0;
		}

		#endregion
	}
}
