/*
 * Defines release channels as bit flags, where each wider channel also includes the bits of the
 * narrower ones.
 */
using System;

namespace Perception.Cloud.SoftwareUpdate
{
	[Flags]
	public enum ReleaseType
	{
		/// <summary>
		/// Single bits are hidden from editor completion so that callers pick the combined channels
		/// below.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		ReleaseBit = 1 << 0,
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		FeaturePreviewBit = 1 << 1,
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		BetaBit = 1 << 2,
		/// <summary>
		/// TestBit sits apart at bit 15 and is part of no combined channel.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		TestBit = 1 << 15,
		Release = ReleaseBit,															// 1
		FeaturePreview = ReleaseBit | FeaturePreviewBit,								// 3
		Beta = ReleaseBit | FeaturePreviewBit | BetaBit,								// 7
	}
}
