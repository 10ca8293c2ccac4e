/*
 * Merges the Linearization stream, whose entries are variable-sized records with a length prefix.
 * Two entries count as the same when they share their linearization ID, so only the first entry
 * seen for each ID is kept.
 */
using System;
using Perception.NSS;
using Perception.NSS.Helper;

namespace Perception.PNRF.Merge
{
	/// <summary>
	/// Handles the variable sized linearization entries.
	/// </summary>
	class LinearizationMerger : VariableSizeMerger<LinearizationMerger.LinearizationElement>
	{
		public LinearizationMerger(NSSStorageHelper adminStorage)
			: base(adminStorage)
		{ }
		internal class LinearizationElement : MergableElement
		{
			public override int CompareTo(object other)
			{
				LinearizationElement el = other as LinearizationElement;
				return LinearizationID.CompareTo(el.LinearizationID);
			}
			/// <summary>
			/// The ID is the Int32 at byte offset 4, directly after the 4-byte length prefix that
			/// ReadBytes keeps.
			/// </summary>
			int LinearizationID { get { return GetInt32(4); } }
		}
		internal override string StreamName
		{
			get { return PNRFNames.Linearization; }
		}
	}
}
