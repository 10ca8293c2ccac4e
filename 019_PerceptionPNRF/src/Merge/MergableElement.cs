/*
 * Wraps one raw binary element and gives typed reads at byte offsets, plus a default ordering that
 * the mergers use for sorting and for spotting duplicates.
 */
using System;

namespace Perception.PNRF.Merge
{
	/// <summary>
	/// Structure for element data saved in binary - files (e.g. Linearization, TriggerInfo)
	/// </summary>
	class MergableElement : IComparable
	{
		internal byte[] Data { get; set; }
		/// <summary>
		/// Reads use BitConverter in machine byte order, and the offset must leave room for the
		/// full width of the type inside Data.
		/// </summary>
		internal double GetDouble(int offset) {  return BitConverter.ToDouble(Data, offset); }
		internal Int32 GetInt32(int offset) { return BitConverter.ToInt32(Data, offset); }
		internal Int64 GetInt64(int offset) { return BitConverter.ToInt64(Data, offset); }
		internal bool GetBoolean(int offset) { return BitConverter.ToBoolean(Data, offset); }


		#region IComparable Members

		public virtual int CompareTo(object other)
		{
			MergableElement o = other as MergableElement;
			// Orders by length first, then byte by byte, so {1,2} sorts before {0,0,0}, and only
			// identical arrays compare equal. The other object must be a non-null MergableElement.
			int result = this.Data.Length.CompareTo(o.Data.Length);
			for (int i = 0, size = this.Data.Length; (result == 0) && (i < size); i++)
			{
				result = this.Data[i].CompareTo(o.Data[i]);
			}
			return result;
		}
		#endregion
	}
}
