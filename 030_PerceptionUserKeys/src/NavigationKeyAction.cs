/*
 * Carries out keyboard navigation commands on a time display. These move the active cursor to the
 * next local extreme, level crossing, step, marker, trigger, bookmark or voice mark, to the
 * absolute maximum or minimum, or to a typed X position. They also copy or swap the two cursors
 * and toggle a slope line between them. DoKeyAction resolves the display, its layout and active
 * trace into instance fields and then dispatches by key, and the helpers read those fields instead
 * of taking parameters. Data searches run a WavCalc calculation synchronously on trace-relative
 * time and pass the found time to SetActiveCursorTime, which converts it back to display time and
 * scrolls the view. Failures are reported through KeyActionInfo.ActionResult, and static fields
 * remember the last slope drawn so that repeating that command hides it.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using Perception.Common;
using Perception.Components;
using Perception.UserKeys.Properties;
using Perception.WavCalc;
using RecordingInterface;
using TimeDisplayLib;
using TimeView;
using Cursors = System.Windows.Forms.Cursors;

namespace Perception.UserKeys
{
    public class NavigationKeyAction : INavigationKeyAction
    {
        /// <summary>
        /// Endpoints of the last slope drawn by SetSlopeBetweenCursors, with -1 meaning none is
        /// remembered. They are static, so the on/off state is shared by every instance.
        /// </summary>
        private static double m_dPrevX1 = -1;
        private static double m_dPrevX2 = -1;
        private static double m_dPrevY1 = -1;
        private static double m_dPrevY2 = -1;
        /// <summary>
        /// Name of the trace the remembered slope belongs to. It is empty together with the -1
        /// coordinates when nothing is remembered.
        /// </summary>
        private static string m_strTraceName = string.Empty;
        private IProgram m_iProgram;
        /// <summary>
        /// Display, layout and trace are set by GetActiveDisplay and GetActiveTrace only as each
        /// lookup succeeds. A failed lookup leaves whatever value an earlier call on this instance
        /// stored.
        /// </summary>
        private DTrace m_ActiveTrace;
        private Display m_ActiveDisplay;
        private DLayout m_Layout;

        public string Description { get; private set; }
        public string Name { get; private set; }

        /// <summary>
        /// ActionResult is set to OK first and handlers overwrite it only on failure. A handler
        /// that returns early without setting it therefore still reports OK.
        /// </summary>
        public void DoKeyAction(NavigationKeyActionInfo KeyActionInfo)
        {
            KeyActionInfo.ActionResult = NavigationKeyActionResultType.OK;
            m_iProgram = ProgramProvider.Program;

            // Without a display in the request, the component manager's active display is looked
            // up. With one, only its layout and active trace are resolved.
            if (KeyActionInfo.Display == null)
            {
                GetActiveDisplay();
            }
            else
            {
                m_ActiveDisplay = KeyActionInfo.Display;
                GetActiveTrace();
            }

            // Every command needs an active trace, including the cursor commands that do not read
            // it, so nothing runs without one.
            if (m_ActiveTrace == null)
            {
                KeyActionInfo.ActionResult = NavigationKeyActionResultType.NoActiveTrace;
                return;
            }

            switch (KeyActionInfo.NavigationKey)
            {
                case navigationKey.SearchLeft:
                case navigationKey.SearchRight:
                    // Trigger, bookmark and voice-mark searches are delegated to the display's own
                    // actions. Every other search action, Marker included, is computed from the
                    // trace data in DoLeftRightNavigation.
                    if (KeyActionInfo != null && (KeyActionInfo.NavigationAction == navigationSearchAction.Trigger ||
                                                  KeyActionInfo.NavigationAction == navigationSearchAction.Bookmark ||
                                                  KeyActionInfo.NavigationAction == navigationSearchAction.VoiceMark))
                    {
                        DoFindMarkerOrTrigger(KeyActionInfo);
                    }
                    else
                    {
                        DoLeftRightNavigation(KeyActionInfo);
                    }
                    break;
                case navigationKey.GotoAbsoluteMaximum:
                    DoMaxMinCalculations(true, KeyActionInfo);
                    break;
                case navigationKey.GotoAbsoluteMinimum:
                    DoMaxMinCalculations(false, KeyActionInfo);
                    break;
                case navigationKey.GotoXPosition:
                    // The position arrives as text and is parsed in GotoXPosition.
                    var xposition = "0";
                    var bCenterDisplayOnCursor = false;
                    if (KeyActionInfo != null)
                    {
                        xposition = KeyActionInfo.Xposition;
                        bCenterDisplayOnCursor = KeyActionInfo.CenterDisplayOnCursor;
                    }
                    GotoXPosition(xposition, bCenterDisplayOnCursor);
                    break;
                case navigationKey.SetInactiveCursor:
                    SetInactiveCursor();
                    break;
                case navigationKey.SwapCursors:
                    SwapCursors();
                    break;
                case navigationKey.SlopeBetweenCursors:
                    SetSlopeBetweenCursors();
                    break;
            }
        }
        /// <summary>
        /// Moves the active cursor to a typed time. An empty or null string means time 0, while
        /// text that parses to NaN leaves the cursor unchanged. The parsed value goes to
        /// SetActiveCursorTime, which treats it as trace-relative time.
        /// </summary>
        private void GotoXPosition(string strXposition, bool bCenterDisplayOnCursor)
        {
            double dNewCursorTime = 0;
            if (!string.IsNullOrEmpty(strXposition))
            {
                dNewCursorTime = Helper.GetDoubleValue(strXposition);
            }

            if (m_ActiveDisplay == null)
            {
                return;
            }
            if (double.IsNaN(dNewCursorTime))
            {
                return;
            }

            var comInterface =
                m_ActiveDisplay.ComInterface as TimeDisplayLib.TimeDisplay;

            if (comInterface == null)
            {
                return;
            }
            SetActiveCursorTime(dNewCursorTime, bCenterDisplayOnCursor);
        }

        /// <summary>
        /// Runs a min/max calculation over the whole data source, from double.MinValue to
        /// double.MaxValue, and places the active cursor from its result. The wait cursor shown
        /// during the blocking calculation is restored in the outer finally, even on early return
        /// or exception.
        /// </summary>
        private void DoMaxMinCalculations(bool bCalcMax, NavigationKeyActionInfo KeyActionInfo)
        {
            var cCursor = 0D;
            var dCentralTime = 0D;
            var dMaximumValue = 0D;
            var dMinimumValue = 0D;

            var currentCursor = Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                try
                {
                    if (m_ActiveDisplay == null)
                    {
                        return;
                    }
                    if (!(m_ActiveDisplay.ComInterface is TimeDisplayLib.TimeDisplay))
                    {
                        KeyActionInfo.ActionResult = NavigationKeyActionResultType.NoActiveDisplay;
                        return;
                    }
                    if (m_ActiveTrace == null)
                    {
                        KeyActionInfo.ActionResult = NavigationKeyActionResultType.NoActiveTrace;
                        return;
                    }
                    var traceProp = m_ActiveTrace.TraceProp;
                    if (traceProp == null)
                    {
                        KeyActionInfo.ActionResult = NavigationKeyActionResultType.NoActiveTrace;
                        return;
                    }
                    var dataSource = traceProp.DataSrc;
                    if (dataSource == null)
                    {
                        KeyActionInfo.ActionResult = NavigationKeyActionResultType.NoDataSources;
                        return;
                    }
                    // initialize some minmax calcs
                    var minmax = new WavMinMax(dataSource, double.MinValue, double.MaxValue);
                    // ExecAsync starts the calculation and WaitForFinish blocks the calling thread
                    // until it ends, so Result can be read right after.
                    minmax.ExecAsync();
                    minmax.WaitForFinish();

                    cCursor = 0;
                    dMaximumValue = 0;
                    dMinimumValue = 0;
                    dCentralTime = 0;


                    // The four values come back in the order of the ref arguments. Any result
                    // other than kResultOk is reported as no maximum or no minimum, according to
                    // bCalcMax.
                    if (minmax.Result(ref dMaximumValue, ref cCursor, ref dMinimumValue, ref dCentralTime) !=
                        WavCalcResult.kResultOk)
                    {
                        if (bCalcMax)
                        {
                            KeyActionInfo.ActionResult = NavigationKeyActionResultType.NoAbsoluteMaximum;
                        }
                        else
                        {
                            KeyActionInfo.ActionResult = NavigationKeyActionResultType.NoAbsoluteMinimum;
                        }
                        return;
                    }
                    // When the first two returned values are equal, the no-extreme code is set,
                    // but execution continues and the cursor is still moved below.
                    if (dMaximumValue == cCursor)
                    {
                        if (bCalcMax)
                        {
                            KeyActionInfo.ActionResult = NavigationKeyActionResultType.NoAbsoluteMaximum;
                        }
                        else
                        {
                            KeyActionInfo.ActionResult = NavigationKeyActionResultType.NoAbsoluteMinimum;
                        }
                    }
                    // For a maximum the cursor goes to the fourth returned value, and for a
                    // minimum to the third. Both are passed on as trace-relative times.
                    var dCursorTime = dCentralTime;
                    if (!bCalcMax)
                    {
                        dCursorTime = dMinimumValue;
                    }
                    // set the cursor
                    SetActiveCursorTime(dCursorTime, false);
                }
                catch (Exception)
                {
                    // Any exception from the calculation ends the command with ActionResult left
                    // as it was.
                    return;
                }
            }
            finally
            {
                Cursor.Current = currentCursor;
            }
        }

        /// <summary>
        /// Navigates by search or step from the active cursor. Cursor times are display times while
        /// the searches work on trace-relative time, so the cursor time is converted in, searched
        /// from, and the result converted back for comparison.
        /// </summary>
        private void DoLeftRightNavigation(NavigationKeyActionInfo KeyActionInfo)
        {
            try
            {
                if (m_ActiveDisplay == null)
                {
                    return;
                }

                if (m_ActiveTrace == null)
                {
                    KeyActionInfo.ActionResult = NavigationKeyActionResultType.NoActiveTrace;
                    return;
                }

                if (m_Layout.Cursors.ActiveItem == null)
                {
                    KeyActionInfo.ActionResult = NavigationKeyActionResultType.NoActiveCursor;
                    return;
                }

                var dCursorTime = m_Layout.Cursors.ActiveItem.time;
                var dCursorTimeResult = dCursorTime;
                var comInterface = m_ActiveDisplay.ComInterface as TimeDisplayLib.TimeDisplay;
                if (comInterface == null)
                {
                    KeyActionInfo.ActionResult = NavigationKeyActionResultType.NoActiveDisplay;
                    return;
                }
                // In sweep review the display time is relative to the shown sweep, so this
                // conversion is needed before the data source is searched.
                comInterface.ConvertDisplayTimeToRelativeTraceTime(m_ActiveTrace, dCursorTime, out dCursorTimeResult);

                var dNewCursorTime = ExecuteNavigation(KeyActionInfo, dCursorTimeResult);
                comInterface.ConvertRelativeTraceTimeToDisplayTime(m_ActiveTrace, dNewCursorTime, out dCursorTimeResult);
                // If the found time maps back onto the current cursor position, the search only
                // found the spot the cursor already holds. The search is then run once more,
                // starting from that found time.
                if (dCursorTimeResult == dCursorTime)
                {
                    dNewCursorTime = ExecuteNavigation(KeyActionInfo, dNewCursorTime);
                }

                // set the cursor
                SetActiveCursorTime(dNewCursorTime);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Moves the active cursor to a trace-relative time. It does nothing for NaN, which the
        /// search helpers return for nothing found. It also does nothing when the display, its COM
        /// interface, the layout or the active cursor is missing.
        /// </summary>
        private void SetActiveCursorTime(double dNewCursorTime, bool bCenterDisplayOnCursor = false)
        {
            if (double.IsNaN(dNewCursorTime))
            {
                return;
            }
            if (m_ActiveDisplay == null)
            {
                return;
            }
            if (m_ActiveDisplay.ComInterface == null)
            {
                return;
            }
            if (m_Layout == null)
            {
                return;
            }
            if (m_Layout.Cursors.ActiveItem == null)
            {
                return;
            }
            var comInterface = m_ActiveDisplay.ComInterface as TimeDisplayLib.TimeDisplay;
            if (comInterface == null)
            {
                return;
            }
            double cursorLocation;
            // In sweep review the layout is switched to the sweep holding the time before the time
            // is converted. A sweep number of 0 or below leaves the current sweep shown.
            if (comInterface.ReviewType == ReviewModeType.ReviewSweeps)
            {
                var iSweepNumber = GetSweepNumber(dNewCursorTime, m_ActiveTrace.TraceProp.DataSrc);
                if (iSweepNumber > 0)
                {
                    m_ActiveDisplay.TimeDisplay.CtlLayout.SweepID = iSweepNumber;
                }
                comInterface.ConvertRelativeTraceTimeToDisplayTime(m_ActiveTrace, dNewCursorTime, out cursorLocation);
                m_Layout.Cursors.ActiveItem.time = cursorLocation;
            }
            else
            {
                comInterface.ConvertRelativeTraceTimeToDisplayTime(m_ActiveTrace, dNewCursorTime, out cursorLocation);
            	m_Layout.Cursors.ActiveItem.time = cursorLocation;
            }
            // A cursor outside the visible window always recenters the view on it, while one
            // inside recenters it only when asked. Example: with a window of 10–20 and the cursor
            // at 25, CentralTime becomes 25.
            if (m_Layout.TimeController.StartTime > cursorLocation ||
                m_Layout.TimeController.EndTime < cursorLocation)
            {
                m_Layout.TimeController.CentralTime = cursorLocation;
                return;
            }
            if (bCenterDisplayOnCursor)
            {
                m_Layout.TimeController.CentralTime = cursorLocation;
            }
        }
        /// <summary>
        /// Binary search for the sweep holding dTime, done only for Number or kTSDT_Integer data
        /// sources; other types and a null source give -1. The search covers indices 1 to Count-1.
        /// </summary>
        private int GetSweepNumber(double dTime, IDataSrc iDS)
        {
            if (iDS != null && (iDS.DataType == DataSourceDataType.Number || iDS.DataType == DataSourceDataType.kTSDT_Integer))
            {
                var nSweeps = iDS.Sweeps.Count;
                var nLeft = 1;
                var nRight = nSweeps - 1;
                while (nLeft <= nRight)
                {
                    var index = (nLeft + nRight) / 2;
                    if (iDS.Sweeps[index].StartTime <= dTime && dTime <= iDS.Sweeps[index].EndTime)
                        return index;
                    // A time in the gap between this sweep's end and the next sweep's start goes
                    // to the nearer sweep. Example: sweep 3 ends at 10, sweep 4 starts at 12 and
                    // the time is 10.5, so the distances are 0.5 and 1.5 and the result is 3.
                    if (iDS.Sweeps[index].StartTime <= dTime && dTime <= iDS.Sweeps[index + 1].EndTime)
                    {
                        if (Math.Abs(dTime - iDS.Sweeps[index].EndTime) < Math.Abs(dTime - iDS.Sweeps[index + 1].StartTime))
                            return index;
                        return index + 1;
                    }
                    if (iDS.Sweeps[index].StartTime > dTime)
                        nRight = index - 1;
                    else
                        nLeft = index + 1;
                }

                // After the search finds nothing, no sweeps gives -1, a time of exactly 0 falls
                // back to sweep 1, and anything else gives -1.
                if (nSweeps == 0)
                    return -1;
                if (dTime == 0)
                    return 1;
                return -1;
            }
            return -1;
        }
        /// <summary>
        /// Runs the search chosen by NavigationAction from a trace-relative time and returns the
        /// time found. It returns NaN when nothing is found, when the action is not handled here,
        /// or when the search throws. SearchLeft searches backwards and every other key searches
        /// forward.
        /// </summary>
        private double ExecuteNavigation(NavigationKeyActionInfo KeyActionInfo, double dCursorTime)
        {
            var currentCursor = Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                try
                {
                    var eNavigationDirection = WavFindDirection.kFindForward;
                    if (KeyActionInfo.NavigationKey == navigationKey.SearchLeft)
                    {
                        eNavigationDirection = WavFindDirection.kFindBackwards;
                    }

                    switch (KeyActionInfo.NavigationAction)
                    {
                        case navigationSearchAction.FindLocalMax:
                            return DoFindLocalExtremeCalculations(eNavigationDirection, dCursorTime,
                                ExtremeType.kLocalMaximum, KeyActionInfo);
                        case navigationSearchAction.FindLevelCrossing:
                            return DoLevelCrossingCalculations(eNavigationDirection, dCursorTime,
                                KeyActionInfo.LevelCrossingLevel, KeyActionInfo.LevelCrossingType, KeyActionInfo);
                        case navigationSearchAction.FindLocalMin:
                            return DoFindLocalExtremeCalculations(eNavigationDirection, dCursorTime,
                                ExtremeType.kLocalMinimum, KeyActionInfo);
                        case navigationSearchAction.Step:
                            return DoStepCalculations(eNavigationDirection, dCursorTime, KeyActionInfo.StepSize);
                        case navigationSearchAction.Marker:
                            return DoFindMarker(eNavigationDirection, dCursorTime, KeyActionInfo);
                    }
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                Cursor.Current = currentCursor;
            }

            return double.NaN;
        }

        /// <summary>
        /// Step navigation is plain arithmetic. Example: cursor 1.5, step "0.25" and SearchLeft
        /// give 1.25. An empty step string is a step of 0, and text that parses to NaN gives NaN,
        /// so the cursor does not move.
        /// </summary>
        private double DoStepCalculations(WavFindDirection FindDirection, double dCursorTime, string strStepSize)
        {
            var dStepSize = 0D;
            if (!string.IsNullOrEmpty(strStepSize))
            {
                dStepSize = Helper.GetDoubleValue(strStepSize);
            }
            if (double.IsNaN(dStepSize))
            {
                return double.NaN;
            }
            if (FindDirection == WavFindDirection.kFindForward)
            {
                return dCursorTime + dStepSize;
            }
            return dCursorTime - dStepSize;
        }

        /// <summary>
        /// Trigger, bookmark, marker and voice-mark navigation is left to the display's own
        /// actions. SearchRight selects the next item and any other key selects the previous one.
        /// Without a display the result is NoActiveDisplay.
        /// </summary>
        private void DoFindMarkerOrTrigger(NavigationKeyActionInfo KeyActionInfo)
        {
            if (m_ActiveDisplay == null)
            {
                KeyActionInfo.ActionResult = NavigationKeyActionResultType.NoActiveDisplay;
                return;
            }
            var iRet = ActionResultType.kInvalidAction;
            if (KeyActionInfo.NavigationAction == navigationSearchAction.Trigger)
            {
                if (KeyActionInfo.NavigationKey == navigationKey.SearchRight)
                    iRet = DisplayHelper.DoAction(m_ActiveDisplay, ActionType.kGoToNextTrigger);
                else
                    iRet = DisplayHelper.DoAction(m_ActiveDisplay, ActionType.kGoToPreviousTrigger);
            }
            else if (KeyActionInfo.NavigationAction == navigationSearchAction.Bookmark)
            {
                if (KeyActionInfo.NavigationKey == navigationKey.SearchRight)
                    iRet = DisplayHelper.DoAction(m_ActiveDisplay, ActionType.kGoToNextBookmark);
                else
                    iRet = DisplayHelper.DoAction(m_ActiveDisplay, ActionType.kGoToPreviousBookmark);
            }
            else if (KeyActionInfo.NavigationAction == navigationSearchAction.Marker)
            {
                if (KeyActionInfo.NavigationKey == navigationKey.SearchRight)
                    iRet = DisplayHelper.DoAction(m_ActiveDisplay, ActionType.kGoToNextMarker);
                else
                    iRet = DisplayHelper.DoAction(m_ActiveDisplay, ActionType.kGoToPreviousMarker);
            }
            else if (KeyActionInfo.NavigationAction == navigationSearchAction.VoiceMark)
            {
                if (KeyActionInfo.NavigationKey == navigationKey.SearchRight)
                    iRet = DisplayHelper.DoAction(m_ActiveDisplay, ActionType.kGoToNextVoiceMark);
                else
                    iRet = DisplayHelper.DoAction(m_ActiveDisplay, ActionType.kGoToPreviousVoiceMark);
            }

            // The display's results carry the navigation codes; an action it does not know is a failure.
            KeyActionInfo.ActionResult = iRet == ActionResultType.kInvalidAction ? NavigationKeyActionResultType.Failed : (NavigationKeyActionResultType)iRet;
        }
        /// <summary>
        /// Finds the nearest major, minor, trigger or voice mark on the active trace in the search
        /// direction. A result equal to the cursor time, or NaN, counts as no marker, and the
        /// NoNext or NoPrevious code is set by direction.
        /// </summary>
        private double DoFindMarker(WavFindDirection FindDirection, double dCursorTime, NavigationKeyActionInfo KeyActionInfo)
        {
            var evmType = TimeMarkType.kTimeMarkMajor |
                                TimeMarkType.kTimeMarkMinor |
                                TimeMarkType.kTimeMarkTrigger |
                                TimeMarkType.kTimeMarkVoice;

            var dNextTime = DisplayHelper.GetMarkerTime(m_ActiveTrace, evmType, dCursorTime, FindDirection == WavFindDirection.kFindForward, 1);

            if (dNextTime == dCursorTime || double.IsNaN(dNextTime))
            {
                if (FindDirection == WavFindDirection.kFindForward)
                {
                    KeyActionInfo.ActionResult = NavigationKeyActionResultType.NoNextMarker;
                }
                else
                {
                    KeyActionInfo.ActionResult = NavigationKeyActionResultType.NoPreviousMarker;
                }
                return double.NaN;
            }
            return dNextTime;
        }
        /// <summary>
        /// Searches for a local maximum or minimum on the chosen side of the cursor. The failure
        /// code depends on both the direction and the extreme type.
        /// </summary>
        private double DoFindLocalExtremeCalculations(WavFindDirection FindDirection, double dCursorTime, ExtremeType extremeType, NavigationKeyActionInfo KeyActionInfo)
        {
            var dDetectLevel = 2D; // default 2%

            // Event traces use a detect level of 0 instead of the default of 2.
            if (m_ActiveTrace.IsEventTrace)
            {
                dDetectLevel = 0;
            }

            var dFoundTime = double.NaN;
            double dStartTime, dEndTime;
            // Forward searches run from the cursor to the end of the data and backward ones from
            // the start of the data up to the cursor. double.MaxValue and double.MinValue leave
            // the far end open.
            if (FindDirection == WavFindDirection.kFindForward)
            {
                dStartTime = dCursorTime;
                dEndTime = double.MaxValue;
            }
            else
            {
                dStartTime = double.MinValue;
                dEndTime = dCursorTime;
            }

            var FindLocalExtreme = new WavFindLocalExtreme(m_ActiveTrace.TraceProp.DataSrc, dStartTime, dEndTime, FindDirection, extremeType, dDetectLevel, true);
            FindLocalExtreme.ExecAsync();
            FindLocalExtreme.WaitForFinish();

            var dFoundValue = 0D;
            if (FindLocalExtreme.Result(ref dFoundTime, ref dFoundValue) != WavCalcResult.kResultOk)
            {
                if (FindDirection == WavFindDirection.kFindForward)
                {
                    if (extremeType == ExtremeType.kLocalMaximum)
                    {
                        KeyActionInfo.ActionResult = NavigationKeyActionResultType.NoNextLocalMaximum;
                    }
                    else
                    {
                        KeyActionInfo.ActionResult = NavigationKeyActionResultType.NoNextLocalMinimum;
                    }
                }
                else
                {
                    if (extremeType == ExtremeType.kLocalMaximum)
                    {
                        KeyActionInfo.ActionResult = NavigationKeyActionResultType.NoPreviousLocalMaximum;
                    }
                    else
                    {
                        KeyActionInfo.ActionResult = NavigationKeyActionResultType.NoPreviousLocalMinimum;
                    }
                }
                return double.NaN;
            }
            return dFoundTime;
        }
        /// <summary>
        /// Level-crossing search with the same open-ended bounds as the extreme search. The level
        /// arrives as text, and empty, null or NaN-parsing text gives IncorrectLevelValue before
        /// any calculation runs.
        /// </summary>
        private double DoLevelCrossingCalculations(WavFindDirection FindDirection, double dCursorTime, string strLevelCrossingLevel, CrossingType aLevelCrossingType, NavigationKeyActionInfo KeyActionInfo)
        {
            var dFoundTime = double.NaN;
            double dStartTime, dEndTime;
            if (FindDirection == WavFindDirection.kFindForward)
            {
                dStartTime = dCursorTime;
                dEndTime = double.MaxValue;
            }
            else
            {
                dStartTime = double.MinValue;
                dEndTime = dCursorTime;
            }

            var dLevel = double.NaN;
            if (!string.IsNullOrEmpty(strLevelCrossingLevel))
            {
                dLevel = Helper.GetDoubleValue(strLevelCrossingLevel);
            }
            if (double.IsNaN(dLevel))
            {
                KeyActionInfo.ActionResult = NavigationKeyActionResultType.IncorrectLevelValue;
                return double.NaN;
            }

            var FindLevelCrossing = new WavFindLevelCrossing(m_ActiveTrace.TraceProp.DataSrc, dStartTime, dEndTime, FindDirection, aLevelCrossingType, dLevel);
            FindLevelCrossing.ExecAsync();
            FindLevelCrossing.WaitForFinish();

            // The crossing direction that Result reports is not used; only the time is returned.
            var cCrossingDirectionDummy = CrossingType.kXUndefinedCrossing;
            if (FindLevelCrossing.Result(ref dFoundTime, ref cCrossingDirectionDummy) != WavCalcResult.kResultOk)
            {
                if (FindDirection == WavFindDirection.kFindForward)
                {
                    KeyActionInfo.ActionResult = NavigationKeyActionResultType.NoNextLevelCrossing;
                }
                else
                {
                    KeyActionInfo.ActionResult = NavigationKeyActionResultType.NoPreviousLevelCrossing;
                }
                return double.NaN;
            }
            return dFoundTime;
        }

        /// <summary>
        /// Returns the first component display whose UserName equals the given name, cast to
        /// Display. It returns null when none matches or when the match is not a Display.
        /// </summary>
        private Display GetDisplay(string cDisplayName)
        {
            ReadOnlyCollection<IDisplay> displays = null;

            displays = m_iProgram.ComponentManager.GetAllOfType<IDisplay>();
            if (displays == null)
            {
                return null;
            }

            foreach (var iDisplay in displays)
            {
                if (iDisplay.UserName == cDisplayName)
                {
                    return iDisplay as Display;
                }
            }
            return null;
        }
        /// <summary>
        /// Takes the component manager's active display and looks it up again by UserName to get it
        /// as a Display, then resolves its layout and trace. It returns false at the first missing
        /// piece.
        /// </summary>
        private bool GetActiveDisplay()
        {
            if (m_iProgram == null)
            {
                return false;
            }

            var dis = m_iProgram.ComponentManager.ActiveDisplay;
            if (dis == null)
            {
                return false;
            }

            var display = GetDisplay(dis.UserName);
            if (display == null)
            {
                return false;
            }
            m_ActiveDisplay = display;

            if (!GetActiveTrace())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Requires m_ActiveDisplay to be set. Fills m_Layout and then m_ActiveTrace from the
        /// display's TimeDisplay layout, stopping at the first null.
        /// </summary>
        private bool GetActiveTrace()
        {
            var comInterface = m_ActiveDisplay.ComInterface as TimeDisplayLib.TimeDisplay;
            if (comInterface == null)
            {
                return false;
            }
            m_Layout = comInterface.Layout;
            if (m_Layout == null)
            {
                return false;
            }
            m_ActiveTrace = m_Layout.ActiveTrace;
            if (m_ActiveTrace == null)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Copies the active cursor's time onto the other cursor. Cursors are indexed 1 and 2, so
        /// with cursor 1 active cursor 2 moves, and otherwise cursor 1 moves. With fewer than two
        /// cursors nothing happens.
        /// </summary>
        private void SetInactiveCursor()
        {
            if (m_ActiveDisplay == null)
            {
                return;
            }
            if (m_Layout == null)
            {
                return;
            }
            if (m_Layout.Cursors.Count < 2)
            {
                return;
            }
            if (m_Layout.Cursors.ActiveIndex == 1)
            {
                var dCursorTime = m_Layout.Cursors.ActiveItem.time;

                m_Layout.Cursors[2].time = dCursorTime;
            }
            else
            {
                m_Layout.Cursors[1].time = m_Layout.Cursors.ActiveItem.time;
            }
            // The view is recentered on the active cursor if it lies before or after the visible
            // window.
            if (m_Layout.TimeController.StartTime > m_Layout.Cursors.ActiveItem.time)
            {
                m_Layout.TimeController.CentralTime = m_Layout.Cursors.ActiveItem.time;
                return;
            }

            if (m_Layout.TimeController.EndTime < m_Layout.Cursors.ActiveItem.time)
            {
                m_Layout.TimeController.CentralTime = m_Layout.Cursors.ActiveItem.time;
            }
        }

        /// <summary>
        /// Exchanges the times of cursors 1 and 2 through a temporary. Which cursor is active is
        /// not changed here.
        /// </summary>
        private void SwapCursors()
        {
            if (m_ActiveDisplay == null)
            {
                return;
            }
            if (m_Layout == null)
            {
                return;
            }
            if (m_Layout.Cursors.Count >= 2)
            {
                var dCursor2Time = m_Layout.Cursors[2].time;
                m_Layout.Cursors[2].time = m_Layout.Cursors[1].time;
                m_Layout.Cursors[1].time = dCursor2Time;
            }
        }

        /// <summary>
        /// Prepares the slope cursor collection, which needs at least three entries. Colors go
        /// through ColorTranslator.ToOle to become OLE color values. Only the first slope cursor is
        /// shown, and it is the one SetSlopeBetweenCursors positions.
        /// </summary>
        private void InitSlopeCursors()
        {
            if (m_Layout == null)
            {
                return;
            }
            if (m_Layout.SlopeCursors.Count < 3)
            {
                return;
            }
            m_Layout.SlopeCursors[1].Color = (uint)ColorTranslator.ToOle(Color.FromArgb(255, Color.Magenta));
            m_Layout.SlopeCursors[2].Color = (uint)ColorTranslator.ToOle(Color.FromArgb(255, Color.Aqua));
            m_Layout.SlopeCursors[3].Color = (uint)ColorTranslator.ToOle(Color.FromArgb(255, Color.Magenta));

            m_Layout.SlopeCursors[1].Show = true;
            m_Layout.SlopeCursors[2].Show = false;
            m_Layout.SlopeCursors[3].Show = false;

            m_Layout.SlopeCursors.Visible = true;
        }

        /// <summary>
        /// Draws slope cursor nCursor through two points and extends it beyond both. NaN in any
        /// coordinate shows an error box instead. Callers must keep X1 and X2 different, since the
        /// slope divides by X2 - X1.
        /// </summary>
        private void SetSlopeCursor(int nCursor, double X1, double Y1, double X2, double Y2)
        {
            if (double.IsNaN(X1) || double.IsNaN(Y1) || double.IsNaN(X2) || double.IsNaN(Y2))
            {
                PerceptionMessageBox.Show(null, Resources.MSG_CAN_NOT_SET_SLOPE,
                                       Resources.TITLE_NAVIGATION_KEY_ACTION,
                                       PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Error,
                                       MessageBoxDefaultButton.Button1);
                return;
            }

            // The points are ordered by X so the extension below goes outward on both sides.
            if (X2 < X1)
            {
                var temp = X1;
                var temp1 = Y1;
                X1 = X2;
                Y1 = Y2;
                X2 = temp;
                Y2 = temp1;
            }

            // x works out to a quarter of X2 - X1 and y to a quarter of Y2 - Y1, so the line grows
            // by 25% at each end. Example: (0,0) and (4,2) give slope 0.5, length √20, x = 1 and y
            // = 0.5, so the line runs from (-1,-0.5) to (5,2.5).
            var Stag = (Y2 - Y1) / (X2 - X1);
            var d = Math.Sqrt(Math.Pow(X2 - X1, 2) + Math.Pow(Y2 - Y1, 2));
            var x = 0.25 * d / Math.Sqrt(1 + Math.Pow(Stag, 2));
            var y = x * Stag;
            X1 = X1 - x;
            Y1 = Y1 - y;
            X2 = X2 + x;
            Y2 = Y2 + y;

            SetSlopeCursorExact(nCursor, X1, Y1, X2, Y2);
        }

        /// <summary>
        /// Places slope cursor nCursor with X as given and Y converted from trace values to pane
        /// positions.
        /// </summary>
        private void SetSlopeCursorExact(int nCursor, double X1, double Y1, double X2, double Y2)
        {
            if (double.IsNaN(X1) || double.IsNaN(Y1) || double.IsNaN(X2) || double.IsNaN(Y2))
            {
                PerceptionMessageBox.Show(null, Resources.MSG_CAN_NOT_SET_SLOPE_INVALID_VALUES, 
                                          Resources.TITLE_NAVIGATION_KEY_ACTION,
                                          PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Error, 
                                          MessageBoxDefaultButton.Button1);
                return;
            }

            if (m_ActiveDisplay == null)
            {
                return;
            }
            if (m_Layout == null)
            {
                return;
            }
            double dMin, dMax;
            var comInterface =
                m_ActiveDisplay.ComInterface as TimeDisplayLib.TimeDisplay;
            if (comInterface == null)
            {
                return;
            }
            // Defaults for the pane's top and bottom, used if GetPositions leaves them unchanged.
            var dTop = 0D;
            var dBottom = 100D;
            var activePane = m_Layout.ActivePane;
            if (activePane == null)
            {
                return;
            }
            activePane.GetPositions(ref dTop, ref dBottom);
            var activeTrace = comInterface.ActiveTrace;
            if (activeTrace == null)
            {
                return;
            }
            var traceProp = activeTrace.TraceProp;
            if (traceProp == null)
            {
                return;
            }
            // The value range comes from the active trace read from the COM interface, not from
            // m_ActiveTrace.
            traceProp.GetRange(out dMin, out dMax);

            // Y is scaled so the trace maximum maps to dTop and the minimum to dBottom. Example:
            // range 0–10, pane 20–60 and Y = 7.5 give (7.5-10)/(0-10) = 0.25, then 40 * 0.25 + 20
            // = 30.
            var dNewYPos1 = (Y1 - dMax) / (dMin - dMax);
            var dNewYPos2 = (Y2 - dMax) / (dMin - dMax);

            dNewYPos1 = (dBottom - dTop) * dNewYPos1 + dTop;
            dNewYPos2 = (dBottom - dTop) * dNewYPos2 + dTop;

            m_Layout.SlopeCursors[nCursor].SetLocation(X1, dNewYPos1, X2, dNewYPos2);
        }

        /// <summary>
        /// Toggles a slope line through the trace values at cursors 1 and 2. Equal cursor times
        /// return early, which keeps SetSlopeCursor from dividing by zero.
        /// </summary>
        private void SetSlopeBetweenCursors()
        {
            if (m_ActiveDisplay == null)
            {
                return;
            }
            if (m_Layout == null)
            {
                return;
            }
            if (m_Layout.Cursors.Count < 2)
            {
                return;
            }
            if (m_ActiveTrace == null)
            {
                return;
            }
            var traceProp = m_ActiveTrace.TraceProp;
            if (traceProp == null)
            {
                return;
            }
            var dataSource = traceProp.DataSrc;
            if (dataSource == null)
            {
                return;
            }

            if (m_Layout.Cursors[1].time == m_Layout.Cursors[2].time)
            {
                return;
            }
            var dCursor1Time = m_Layout.Cursors[1].time;
            var dCursor2Time = m_Layout.Cursors[2].time;
            object RawY1;
            object RawY2;

            var comInterface =
                m_ActiveDisplay.ComInterface as TimeDisplayLib.TimeDisplay;
            // In sweep review both cursor times are converted to trace-relative time before the
            // values are read; outside it they are used unchanged.
            if (comInterface.ReviewType == ReviewModeType.ReviewSweeps)
            {
                // in sweep mode, display time is relative and we need to convert it to absolute time for the calculation
                var dSweepRelativeTime1 = 0D;
                var dSweepRelativeTime2 = 0D;
                comInterface.ConvertDisplayTimeToRelativeTraceTime(m_ActiveTrace, dCursor1Time, out dSweepRelativeTime1);
                comInterface.ConvertDisplayTimeToRelativeTraceTime(m_ActiveTrace, dCursor2Time, out dSweepRelativeTime2);

                RawY1 = dataSource.GetValueAtTime(dSweepRelativeTime1);
                RawY2 = dataSource.GetValueAtTime(dSweepRelativeTime2);
            }
            else
            {
                RawY1 = dataSource.GetValueAtTime(dCursor1Time);
                RawY2 = dataSource.GetValueAtTime(dCursor2Time);
            }

            // GetValueAtTime returns an object, which is converted to double for the slope math
            // and the repeat check.
            var dRawY1 = Convert.ToDouble(RawY1);
            var dRawY2 = Convert.ToDouble(RawY2);

            // Running the command again with the same values, cursor times and trace hides the
            // line and forgets it, so the key acts as an on/off switch. Any change in the cursors
            // or the trace draws a new line instead.
            if (dRawY1 == m_dPrevY1 && dRawY2 == m_dPrevY2 && dCursor1Time == m_dPrevX1 && dCursor2Time == m_dPrevX2 &&
                m_ActiveTrace.Name == m_strTraceName)
            {
                if (m_Layout != null)
                {
                    m_Layout.SlopeCursors.Visible = false;
                }
                m_dPrevX1 = m_dPrevX2 = m_dPrevY1 = m_dPrevY2 = -1;
                m_strTraceName = string.Empty;
                return;
            }

            InitSlopeCursors();

            // The drawn line is stored in the static fields for the next toggle check.
            m_dPrevY1 = dRawY1;
            m_dPrevY2 = dRawY2;
            m_dPrevX1 = dCursor1Time;
            m_dPrevX2 = dCursor2Time;
            m_strTraceName = m_ActiveTrace.Name;

            SetSlopeCursor(1, dCursor1Time, dRawY1, dCursor2Time, dRawY2);
        }
    }
}
