/*
 * Defines the navigation search actions, the result codes a navigation key action can report, the
 * kinds of resource, and a named resource item that can be saved and drawn into a rectangle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DevExpress.XtraBars;
using Perception.Components;

using Perception.UserVariables;

namespace Perception.UserKeys
{
	/// <summary>
	/// List of key actions
	/// </summary>
	public enum navigationSearchAction
	{
		FindLocalMax = 0,
		FindLevelCrossing = 1,
		FindLocalMin = 2,
		Step = 3,
		Trigger = 4,
		Bookmark = 5,
		Marker = 6,
		VoiceMark = 7
	};
	public enum NavigationKeyActionResultType
	{
		OK = 0,
		NoNextTime = 1,
		NoPreviousTime = 2,
		NoNextTrigger = 3,
		NoPreviousTrigger = 4,
		NoNextBookMark = 5,
		NoPreviousBookMark = 6,
		NoNextMarker = 7,
		NoPreviousMarker = 8,
		NoNextEvent = 9,
		NoPreviousEvent = 10,
		NoNextVoiceMark = 11,
		NoPreviousVoiceMark = 12,
		NoNextSweep = 13,
		NoPreviousSweep = 14,
		NoCompress = 15,
		NoExpand = 16,
		Failed = 17,
		NoNextStart = 18,
		NoPreviousStart = 19,
		NoNextEnd = 20,
		NoPreviousEnd = 21,
		NoNewRecording = 22,
		NoSweeps = 23,
		NoDataSources = 24,

		/// <summary>
		/// Codes from 100 form separate groups: a missing display, trace or cursor here, and failed
		/// searches from 110, so values 25 to 99 and 103 to 109 are unused.
		/// </summary>
		NoActiveDisplay = 100,
		NoActiveTrace = 101,
		NoActiveCursor = 102,

		NoNextLocalMaximum = 110,
		NoPreviousLocalMaximum = 111,
		NoNextLocalMinimum = 112,
		NoPreviousLocalMinimum = 113,
		NoNextLevelCrossing = 114,
		NoPreviousLevelCrossing = 115,
		IncorrectLevelValue = 116,
		NoAbsoluteMaximum = 117,
		NoAbsoluteMinimum = 118


	};
	public enum ResourceType
	{
		/// <summary>
		/// Values start at 1, so a default-initialised ResourceType of 0 matches no named member.
		/// </summary>
		String = 1,
		Image = 2,
		Icon = 3

	};

	public interface IResourceItem
	{
		string Name
		{
			get; set;
		}
		/// <summary>
		/// Typed as object, so callers must cast it to the concrete type that ResourceType
		/// describes.
		/// </summary>
		object Value
		{
			get; set;
		}
		ResourceType ResourceType
		{
			get;
		}

		int BoundHeight
		{
			get;
		}

		void Save();
		void Draw(Graphics graphics, Font font, Rectangle bound);

	}
}
