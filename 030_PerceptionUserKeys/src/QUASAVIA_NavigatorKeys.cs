/*
 * Holds the details of one navigation key action and evaluates two-operand conditions typed as
 * text. NavigationKeyActionInfo is a plain property bag: callers fill in the key, search action,
 * step, level and display, read back ActionResult, and can turn it into a localized message with
 * ActionResult2String. ConditionEvaluator wraps each operand in a ConditionParameter. An operand
 * that names an entry in the data source pool is replaced by that entry's current value. Otherwise
 * it is classed from its text as a number, a boolean or a plain string, and the chosen operator is
 * then applied to the pair.
 */
using DataSrcManager;
using Perception.Components;
using Perception.Interfaces;
using Perception.Win32;
using Perception.WavCalc;
using System;
using System.Windows.Forms;
using Perception.DXperience;

namespace Perception.UserKeys
{
  /// <summary>
  /// The class representing the Navigation Key Action info. It is a data class to hold all information related to execution of a specific navigation command.<remarks><para>
  /// This information is automatically maintained when the original navigation action is called.</para>
  /// <para>The user can specify the search step, by setting the <see cref="StepSize"/> member.</para></remarks>
  /// </summary>
  public class NavigationKeyActionInfo : INavigationKeyActionInfo
  {
    #region Private Members

    #region ENUM RELATED MEMBERS
    /// <summary>
    /// Until a caller sets NavigationKey, the action defaults to a rightward search.
    /// </summary>
    private navigationKey m_NavigationKey = navigationKey.SearchRight;
    private navigationSearchAction m_NavigationAction;
    private CrossingType m_LevelCrossingType;
    #endregion

    #region STRING RELATED MEMBERS
    /// <summary>
    /// The step is kept as text that includes its unit, for example "10m". Nothing in this class
    /// parses or checks it.
    /// </summary>
    private string m_cStepSize = "10m";
    /// <summary>
    /// The default crossing level is the plain text "0", which has no unit.
    /// </summary>
    private string m_cLevelCrossingLevel = "0";
    private string m_Xposition;
    #endregion

    #region INTEGER RELATED MEMBERS
    #endregion

    #region DOUBLE RELATED MEMBERS
    #endregion

    #region BOOL RELATED MEMBERS
    private bool m_bCenterDisplayOnCursor;
    #endregion

    #region OBJECT RELATED MEMBERS
    private Display m_Display;
    /// <summary>
    /// Starts as Failed, so an action whose handler never sets ActionResult reports failure rather
    /// than success.
    /// </summary>
    private NavigationKeyActionResultType m_ActionResult = NavigationKeyActionResultType.Failed;
    #endregion

    #endregion Private Members

    #region Public Members

    /// <summary>
    /// Maps each known result code to its localized message from the resource file. Codes with no
    /// case of their own fall through to the default branch, so a new enum member still produces
    /// text without a resource entry.
    /// </summary>
    public static string ActionResult2String(NavigationKeyActionResultType ActionResult)
    {
      switch (ActionResult)
      {
        case NavigationKeyActionResultType.OK:
          return Properties.Resources.MSG_ActionResultType_OK;
        case NavigationKeyActionResultType.NoNextTime:
          return Properties.Resources.MSG_ActionResultType_NoNextTime;
        case NavigationKeyActionResultType.NoPreviousTime:
          return Properties.Resources.MSG_ActionResultType_NoPreviousTime;
        case NavigationKeyActionResultType.NoNextTrigger:
          return Properties.Resources.MSG_ActionResultType_NoNextTrigger;
        case NavigationKeyActionResultType.NoPreviousTrigger:
          return Properties.Resources.MSG_ActionResultType_NoPreviousTrigger;
        case NavigationKeyActionResultType.NoNextBookMark:
          return Properties.Resources.MSG_ActionResultType_NoNextBookMark;
        case NavigationKeyActionResultType.NoPreviousBookMark:
          return Properties.Resources.MSG_ActionResultType_NoPreviousBookMark;
        case NavigationKeyActionResultType.NoNextMarker:
          return Properties.Resources.MSG_ActionResultType_NoNextMarker;
        case NavigationKeyActionResultType.NoPreviousMarker:
          return Properties.Resources.MSG_ActionResultType_NoPreviousMarker;
        case NavigationKeyActionResultType.NoNextEvent:
          return Properties.Resources.MSG_ActionResultType_NoNextEvent;
        case NavigationKeyActionResultType.NoPreviousEvent:
          return Properties.Resources.MSG_ActionResultType_NoPreviousEvent;
        case NavigationKeyActionResultType.NoNextVoiceMark:
          return Properties.Resources.MSG_ActionResultType_NoNextVoiceMark;
        case NavigationKeyActionResultType.NoPreviousVoiceMark:
          return Properties.Resources.MSG_ActionResultType_NoPreviousVoiceMark;
        case NavigationKeyActionResultType.NoNextSweep:
          return Properties.Resources.MSG_ActionResultType_NoNextSweep;
        case NavigationKeyActionResultType.NoPreviousSweep:
          return Properties.Resources.MSG_ActionResultType_NoPreviousSweep;
        case NavigationKeyActionResultType.NoCompress:
          return Properties.Resources.MSG_ActionResultType_NoCompress;
        case NavigationKeyActionResultType.NoExpand:
          return Properties.Resources.MSG_ActionResultType_NoExpand;
        case NavigationKeyActionResultType.Failed:
          return Properties.Resources.MSG_ActionResultType_Failed;
        case NavigationKeyActionResultType.NoNextStart:
          return Properties.Resources.MSG_ActionResultType_NoNextStart;
        case NavigationKeyActionResultType.NoPreviousStart:
          return Properties.Resources.MSG_ActionResultType_NoPreviousStart;
        case NavigationKeyActionResultType.NoNextEnd:
          return Properties.Resources.MSG_ActionResultType_NoNextEnd;
        case NavigationKeyActionResultType.NoPreviousEnd:
          return Properties.Resources.MSG_ActionResultType_NoPreviousEnd;
        case NavigationKeyActionResultType.NoNewRecording:
          return Properties.Resources.MSG_ActionResultType_NoNewRecording;
        case NavigationKeyActionResultType.NoSweeps:
          return Properties.Resources.MSG_ActionResultType_NoSweeps;
        case NavigationKeyActionResultType.NoDataSources:
          return Properties.Resources.MSG_ActionResultType_NoDataSources;
        case NavigationKeyActionResultType.NoActiveDisplay:
          return Properties.Resources.MSG_ActionResultType_NoActiveDisplay;
        case NavigationKeyActionResultType.NoActiveTrace:
          return Properties.Resources.MSG_ActionResultType_NoActiveTrace;
        case NavigationKeyActionResultType.NoActiveCursor:
          return Properties.Resources.MSG_ActionResultType_NoActiveCursor;
        case NavigationKeyActionResultType.NoNextLocalMaximum:
          return Properties.Resources.MSG_ActionResultType_NoNextLocalMaximum;
        case NavigationKeyActionResultType.NoPreviousLocalMaximum:
          return Properties.Resources.MSG_ActionResultType_NoPreviousLocalMaximum;
        case NavigationKeyActionResultType.NoNextLocalMinimum:
          return Properties.Resources.MSG_ActionResultType_NoNextLocalMinimum;
        case NavigationKeyActionResultType.NoPreviousLocalMinimum:
          return Properties.Resources.MSG_ActionResultType_NoPreviousLocalMinimum;
        case NavigationKeyActionResultType.NoNextLevelCrossing:
          return Properties.Resources.MSG_ActionResultType_NoNextLevelCrossing;
        case NavigationKeyActionResultType.NoPreviousLevelCrossing:
          return Properties.Resources.MSG_ActionResultType_NoPreviousLevelCrossing;
        case NavigationKeyActionResultType.IncorrectLevelValue:
          return Properties.Resources.MSG_ActionResultType_IncorrectLevelValue;
        case NavigationKeyActionResultType.NoAbsoluteMaximum:
          return Properties.Resources.MSG_ActionResultType_NoAbsoluteMaximum;
        case NavigationKeyActionResultType.NoAbsoluteMinimum:
          return Properties.Resources.MSG_ActionResultType_NoAbsoluteMinimum;
       // Fallback for unmapped codes: the enum member's name, as returned by ToString.
       default:
          return ActionResult.ToString();
      }
    }

    /// <summary>Primary return member containing the success of the operation</summary>
    public NavigationKeyActionResultType ActionResult
    {
      set { m_ActionResult = value; }
      get { return m_ActionResult; }
    }

    /// <summary>Returns the navigation Key passed. This member does not need to be modified by a subscriber.</summary>
    public navigationKey NavigationKey
    {
      set { m_NavigationKey = value; }
      get { return m_NavigationKey; }
    }

    /// <summary>The navigation action as specified in WND <seealso cref="navigationSearchAction"/></summary>
    public navigationSearchAction NavigationAction
    {
      set { m_NavigationAction = value; }
      get { return m_NavigationAction; }
    }

    /// <summary>The level crossing Type desired <seealso cref="CrossingType"/>. This member is only valid for search action type <see cref="navigationSearchAction.LevelCrossingSearch"/></summary>
    public CrossingType LevelCrossingType
    {
      set { m_LevelCrossingType = value; }
      get { return m_LevelCrossingType; }
    }

    /// <summary>The stepsize of the navigation as specified as a string (including units). If stepsize is <see cref="string.Empty"/> or <c>NULL</c>, the current stepsize of the navigation action is used.</summary>
    public string StepSize
    {
      set { m_cStepSize = value; }
      get { return m_cStepSize; }
    }

    /// <summary>The level of the level crossing as specified as a string (including units). This member is only valid for search action type <see cref="navigationSearchAction.LevelCrossingSearch"/>.</summary>
    public string LevelCrossingLevel
    {
      set { m_cLevelCrossingLevel = value; }
      get { return m_cLevelCrossingLevel; }
    }

    /// <summary>Returns the X position of the cursor for the navigation.</summary>
    public string Xposition
    {
      set { m_Xposition = value; }
      get { return m_Xposition; }
    }

    /// <summary>Determines whether the cursor for the navigation should be on the center of the display.</summary>
    public bool CenterDisplayOnCursor
    {
      set { m_bCenterDisplayOnCursor = value; }
      get { return m_bCenterDisplayOnCursor; }
    }

    /// <summary>Display on which the navigation should be performed.</summary>
    public Display Display
    {
      set { m_Display = value; }
      get { return m_Display; }
    }
    #endregion Public Members
  }

  /// <summary>
  /// Helper class for evaluating the conditions in if statements in expressions of workflows
  /// </summary>
  static internal class ConditionEvaluator
  {
    //Two operand comparator like = >=  
    #region Internal Methods
    /// <summary>
    /// Adds the Comparision operators to the given combobox
    /// </summary>
    /// <param name="comboBox">Combobox which contains the various comparision operators </param>
    internal static void FillComboBoxWithComparisionOperators(ComboBox comboBox)
    {
      // add only String values that are available in resource file
      // i.e existing comparision operators should not be added
      string[] comparisionOperators = GetComparisionOperatorsAsStrings();
      // Clearing first means repeated calls replace the list instead of appending duplicate
      // operators.
      comboBox.Items.Clear();
      for (int i = 0; i < comparisionOperators.Length; i++)
      {
        comboBox.Items.Add(comparisionOperators[i]);
      }
    }

    /// <summary>
    /// Builds one display string per ComparisionOperator, stored at the index equal to the member's
    /// integer value. The array is sized by the number of enum names, so the enum values must be
    /// 0..n-1 with no gaps, or an assignment below throws IndexOutOfRangeException. Any member
    /// without an assignment here leaves a null slot. Because FillComboBoxWithComparisionOperators
    /// adds the entries in array order, a combo box item's index matches the operator's integer
    /// value.
    /// </summary>
    internal static string[] GetComparisionOperatorsAsStrings()
    {
      string[] arryOfComparisionOperators = new string[Enum.GetNames(typeof(ComparisionOperator)).Length];
      arryOfComparisionOperators[(int)ComparisionOperator.Equals] = Properties.Resources.TXT_COMPARISION_OPERATOR_Equals;
      arryOfComparisionOperators[(int)ComparisionOperator.DoesNotEqual] = Properties.Resources.TXT_COMPARISION_OPERATOR_DoesNotEqual;
      arryOfComparisionOperators[(int)ComparisionOperator.IsGreaterThan] = Properties.Resources.TXT_COMPARISION_OPERATOR_IsGreaterThan;
      arryOfComparisionOperators[(int)ComparisionOperator.IsGreaterThanOrEqualTo] = Properties.Resources.TXT_COMPARISION_OPERATOR_IsGreaterThanOrEqualTo;
      arryOfComparisionOperators[(int)ComparisionOperator.IsLessThan] = Properties.Resources.TXT_COMPARISION_OPERATOR_IsLessThan;
      arryOfComparisionOperators[(int)ComparisionOperator.IsLessThanOrEqualTo] = Properties.Resources.TXT_COMPARISION_OPERATOR_IsLessThanOrEqualTo;
      arryOfComparisionOperators[(int)ComparisionOperator.StartsWith] = Properties.Resources.TXT_COMPARISION_OPERATOR_StartsWith;
      arryOfComparisionOperators[(int)ComparisionOperator.Contains] = Properties.Resources.TXT_COMPARISION_OPERATOR_Contains;
      arryOfComparisionOperators[(int)ComparisionOperator.EndsWith] = Properties.Resources.TXT_COMPARISION_OPERATOR_EndsWith;
      return arryOfComparisionOperators;
    } 


    #endregion Internal methods

    #region Private classes

    #region ConditionParameter
    /// <summary>
    /// One operand of a condition, classified once at construction as number, boolean or string.
    /// CompareTo uses that classification to decide how two operands compare.
    /// </summary>
    private class ConditionParameter : IComparable<ConditionParameter>
    {
      public bool IsNumber;
      public bool IsBoolean { get; set; }
      public bool BooleanValue { get; set; }
      public bool IsValid { get; set; }
      /// <summary>
      /// NaN until a numeric value is found, so string and boolean operands carry NaN here.
      /// </summary>
      public double Value = double.NaN;
      public string ValueAsString = string.Empty;

      /// <summary>
      /// Resolution order: if the text names a pool entry, the entry's value replaces the text. If
      /// the entry cannot be read, the operand is left with IsValid false and all other fields
      /// unclassified. Otherwise the text itself is tested for being numeric, and only non-numeric
      /// operands are then checked for a boolean literal.
      /// </summary>
      public ConditionParameter(string parameter)
      {
        ValueAsString = parameter;
        if (Helper.GetDataSourceFromPool(parameter) != null )
        {
          // GetDSValueAndType overwrites ValueAsString with the entry's value, so later string
          // comparisons see the value rather than the entry name.
          if (!GetDSValueAndType(parameter, out IsNumber, out Value, out ValueAsString))
          {
            IsValid = false;
            return;
          }
        }
        else
        {
          // For a literal operand, Helper.IsNumeric decides IsNumber and supplies Value.
          IsNumber = Helper.IsNumeric(parameter, out Value);
        }
        IsBoolean = false;
        BooleanValue = false;

        // The boolean test reads the original parameter text, not the resolved ValueAsString. TRUE
        // or FALSE is accepted in any letter case, bare or wrapped in single or double quotes, for
        // example 'true' or "False".
        if (!IsNumber)
        {
          if (String.Compare(parameter, "TRUE", true) == 0 || //boolean	true	                <-s	
              String.Compare(parameter, "'TRUE'", true) == 0 || //boolean	true	                <-s	
               String.Compare(parameter, "\"TRUE\"", true) == 0 //boolean	true	                <-s
              )
          {
            IsBoolean = true;
            BooleanValue = true;
          }
          else
            if (String.Compare(parameter, "FALSE", true) == 0 ||  //boolean	false               <-s	
                String.Compare(parameter, "'FALSE'", true) == 0 || //boolean	false               <-s	
                String.Compare(parameter, "\"FALSE\"", true) == 0) //boolean	false               <-s
          {
            IsBoolean = true;
            BooleanValue = false;
          }
        }
      }

      #region LOCAL_FUNCTIONS
      /// <summary>
      /// Equality rules, tried in order. Two booleans compare by flag. A boolean against a number
      /// treats any non-zero number as true, so TRUE equals 5 and FALSE equals 0. Two numbers
      /// compare by value. Every other pair compares ValueAsString exactly, so letter case matters.
      /// </summary>
      private bool IsEqualTo(ConditionParameter parameter)
      {
        if (parameter == null ) return false;
        if (IsBoolean && parameter.IsBoolean) return BooleanValue == parameter.BooleanValue;
        if (IsBoolean && parameter.IsNumber)
        {
          if (BooleanValue) return parameter.Value != 0.0d; else return parameter.Value == 0.0d;
        }
        if (IsNumber && parameter.IsBoolean)
        {
          if (parameter.BooleanValue) return Value != 0.0d; else return Value == 0.0d;
        }
        if (IsNumber && parameter.IsNumber)
        {
          // Two NaN values count as equal here, although NaN == NaN is false in C#.
          if (Double.IsNaN(Value) && Double.IsNaN(parameter.Value)) return true;
          return Value == parameter.Value;
        }
        // Reached, for example, for a boolean against a string, or for two strings. In that case
        // "TRUE" and "'TRUE'" differ, because the raw texts differ.
        return ValueAsString == parameter.ValueAsString;
      }

      #endregion LOCAL_FUNCTIONS
      #region IComparable<Parameter> Members

      /// <summary>
      /// Returns 0 when IsEqualTo holds. Two numbers then order by value, and anything else falls
      /// back to the current-culture string order of ValueAsString. A null other is not equal and
      /// then causes a NullReferenceException on other.IsNumber.
      /// </summary>
      public int CompareTo(ConditionParameter other)
      {
        if (IsEqualTo(other)) return 0;
        if (this.IsNumber && other.IsNumber)
        {
          // Numbers never return 0 past this point. Example: 10 vs 9.5 gives 1, and 9.5 vs 10
          // gives -1. If either value is NaN the > test is false, so the result is -1.
          if (Value > other.Value) return 1;
          else return -1;
        }
        // Mixed kinds end here as well. For example, 5 against the string "abc" orders by the
        // texts "5" and "abc".
        return this.ValueAsString.CompareTo(other.ValueAsString);
      }
      #endregion
    }

    #endregion

    #endregion Private classes

    #region Private static methods
    private static double GetDouble(object BoxedResult)
    {
      if (BoxedResult == null) return Double.NaN;
      try
      {
        return Convert.ToDouble(BoxedResult);
      }
      catch (Exception e)
      {
        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
        return Double.NaN;
      }
    }
    #endregion Private static methods

    #region Internal static methods
    //If datasrc doesnt exist in datamanager false is returned
    public static bool GetDataSourceValue(string DataSourceName,out object oValue, out PoolEntryType poolEntryType)
    {
      oValue = null;
      poolEntryType = PoolEntryType.Invalid;
      // On every false return, oValue stays null and poolEntryType stays Invalid.
      if (String.IsNullOrEmpty(DataSourceName)) return false;
      // A new DataManagerClass is created on each call, and the pool is read through it.
      IDataManager DataMan = new DataManagerClass();
      percLib32.PERC_ASSERT(DataMan != null, "GetDataSourceValue: Datamanager instance is NULL", percLib32.PercSeverity.PERC_SEVERITY_CRITICAL);
      if (DataMan == null) return false;
      // An unknown name is an ordinary false result, not an error. The caller then treats the text
      // as a literal.
      if (!DataMan.PoolEntries.EntryExists(DataSourceName)) return false;
      DataSrcManager.PoolEntry WAMoPoolEntry = (DataSrcManager.PoolEntry)DataMan.PoolEntries[DataSourceName];
      percLib32.PERC_ASSERT(WAMoPoolEntry != null, "GetDataSourceValue: Poolentry is NULL", percLib32.PercSeverity.PERC_SEVERITY_CRITICAL);
      if (WAMoPoolEntry == null) return false;
      percLib32.PERC_ASSERT(WAMoPoolEntry.DataSource != null, "GetDataSourceValue: Datasource is NULL", percLib32.PercSeverity.PERC_SEVERITY_CRITICAL);
      if (WAMoPoolEntry.DataSource == null) return false; 
      poolEntryType = WAMoPoolEntry.EntryType;
      oValue = WAMoPoolEntry.DataSource.Value;
      return true;
    }
    /// <summary>
    /// Reads a pool entry and fills the three outputs. Double-typed entries are numeric by type,
    /// converted via GetDouble, and may still yield NaN. Entries of other types are numeric only
    /// when Helper.IsNumeric accepts the boxed value. A false result means the entry was missing or
    /// its value was null.
    /// </summary>
    private static bool GetDSValueAndType(String dsName, out bool isNumber, out double doubleValue, out string stringValue)
    {
      doubleValue = double.NaN;
      stringValue = String.Empty;
      isNumber = false;
      object boxedresult;
      PoolEntryType poolEntryType;
      if (!GetDataSourceValue(dsName, out boxedresult,out poolEntryType)) return false;
      if (poolEntryType == PoolEntryType.Double)
      {
        isNumber = true;
      }
      // With a null value, the method returns false even though isNumber may already be true for a
      // Double entry. stringValue stays empty.
      if (boxedresult == null) return false;
      stringValue = boxedresult.ToString();
      if (poolEntryType == PoolEntryType.Double)
      {
        doubleValue = GetDouble(boxedresult);
        isNumber = true;
      }
      else
      {
        double dValue;
        // A non-double entry whose value is numeric text still compares as a number, with
        // doubleValue taken from the parse.
        isNumber = Helper.IsNumeric(boxedresult, out dValue);
        if (isNumber)
        {
          doubleValue = dValue;
        }
      }
      return true;
    }
    #endregion
    /// <summary>
    /// Evaluates "left operator right". Only a null left operand throws. Ordering operators use
    /// CompareTo, so mixed kinds follow its rules. The three text operators ignore the
    /// classification and use only ValueAsString with surrounding quotes and whitespace removed,
    /// and they are case-sensitive. Unknown operators return false.
    /// </summary>
    public static bool GetEvaluationResult(string leftHandParameter, ComparisionOperator comparator, string rightHandParameter)
    {
      if (leftHandParameter == null)
      {
        throw new ArgumentNullException("leftHandParameter");
      }

      // The parameters are compared as IComparables that is why they are treated as Parameter (implementation of IComparable)
      ConditionParameter leftParameter = new ConditionParameter(leftHandParameter);
      ConditionParameter rightParameter = new ConditionParameter(rightHandParameter);

      switch (comparator)
      {
        case ComparisionOperator.Equals:
          // Equality runs CompareTo on the right operand, while the ordering cases below run it on
          // the left. The equality test inside CompareTo gives the same answer either way.
          return rightParameter.CompareTo(leftParameter) == 0;
        case ComparisionOperator.DoesNotEqual:
          return rightParameter.CompareTo(leftParameter) != 0;
        case ComparisionOperator.IsGreaterThan:
          // Example: "10" > "9.5" is true because both are numeric. As strings, "10" would sort
          // before "9.5".
          return leftParameter.CompareTo(rightParameter) > 0;
        case ComparisionOperator.IsGreaterThanOrEqualTo:
          return leftParameter.CompareTo(rightParameter) >= 0;
        case ComparisionOperator.IsLessThan:
          return leftParameter.CompareTo(rightParameter) < 0;
        case ComparisionOperator.IsLessThanOrEqualTo:
          return leftParameter.CompareTo(rightParameter) <= 0;
        case ComparisionOperator.StartsWith:
          // Example: left 'Hello world' with right "Hello" gives Hello world StartsWith Hello,
          // which is true. An empty right operand after stripping always matches.
          string strLeft = RemoveQuotes(leftParameter.ValueAsString);
          string strRight = rightParameter.ValueAsString;
          strRight = RemoveQuotes(strRight);
          return strLeft.StartsWith(strRight);
        case ComparisionOperator.Contains:
          string strLeftC = RemoveQuotes(leftParameter.ValueAsString);
          string strRightC = rightParameter.ValueAsString;
          strRightC = RemoveQuotes(strRightC);
          return strLeftC.Contains(strRightC);
        case ComparisionOperator.EndsWith:
          string strLeftE = RemoveQuotes(leftParameter.ValueAsString);
          string strRightE = rightParameter.ValueAsString;
          strRightE = RemoveQuotes(strRightE);
          return strLeftE.EndsWith(strRightE);
        default:
          percLib32.PERC_ASSERT(true, "Unknown comparator in GetEvaluationResult(): " + comparator.ToString(), percLib32.PercSeverity.percInformational);
          break;
      }
      // Reached only from the default branch, so an unrecognized operator evaluates to false.
      return false;
    }


    /// <summary>
    /// Trims whitespace, then removes every leading and trailing double or single quote. For
    /// example, "  '\"abc\"' " becomes abc, and 'it's' becomes it's, because inner quotes stay.
    /// </summary>
    private static string RemoveQuotes(string strRight)
    {
      string s = strRight.Trim();
      if (String.IsNullOrEmpty(s))
      {
        // A whitespace-only or empty input is returned unchanged, including its whitespace.
        return strRight;
      } 
      char[] quotes = new char[]{'"', '\''};
      // Trim removes runs of quotes, not just one matched pair, and it does not require the two
      // ends to match.
      return s.Trim(quotes);
    }
  }
}
