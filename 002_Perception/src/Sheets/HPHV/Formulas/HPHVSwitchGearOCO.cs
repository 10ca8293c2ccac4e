/*
 * Builds the ordered list of formulas that analyse a recorded open-close or open-close-open
 * switchgear test, and stores the settings those formulas need in an XML node named
 * "HPHVSwitchGearOCO". CreateFormulas brackets CreateFormulaBlocks, which appends the following in
 * order: header text, a cross-reference table binding formula names to the configured signal
 * names, constants, the first-open and close blocks, the second-open block for the OCO sequence, a
 * test-type block and an optional travel block. The emitted expressions refer to one another as
 * "Formula.<name>", so later blocks read names such as O1_CSTime and O1_LevelCrossingDirection
 * that earlier blocks define. Which variant of each block is emitted depends on the base class's
 * SwitchingSequence and TimeControlMethod, on the CommonSetup flags, and on UseUserKeyOverruling
 * and UseSTLX.
 */
namespace Perception.Sheets.HPHV.Formulas
{
    /// <summary>
    /// Extends HPHVSwitchGearBase with travel levels, no-load timing constants, signal names and
    /// switches that shape the generated formulas. SwitchingSequence, TimeControlMethod and the
    /// base XML load and save come from the base class. The formula methods read this state and
    /// append to the list passed in, without changing the object.
    /// </summary>
    internal class HPHVSwitchGearOCO : HPHVSwitchGearBase
    {
        #region Variables

        /// <summary>
        /// Travel level for contact separation. In Travel mode it is emitted as
        /// Formula.CS_LevelOpen multiplied by 1000 with unit "mm", so the default -0.04453 appears
        /// as about -44.53. The open searches in the first and second open blocks compare the
        /// travel against that emitted value, not against the raw field.
        /// </summary>
        private double _CS_LevelOpen = -0.04453;
        /// <summary>
        /// Contact-closure travel level, emitted the same way (times 1000, unit "mm") in Travel
        /// mode, so -0.0446 becomes about -44.6. The close block takes the point halfway from the
        /// travel value at its search start to this level before the final crossing search.
        /// </summary>
        private double _CC_LevelClose = -0.0446;
        /// <summary>
        /// Opening time in seconds, added to the open action time or trigger time in
        /// OpenCloseSignals and Trigger modes. For example, an action at 0.100 s gives a separation
        /// time of 0.100 + 0.0638 = 0.1638 s. The Travel branch of the constants block does not
        /// emit it.
        /// </summary>
        private double _CS_OpeningTime = 0.0638;
        /// <summary>
        /// Closing time in seconds, added to the close action time or second trigger time outside
        /// Travel mode. With this default, a close action at 0.400 s gives C_CCTime = 0.4704 s.
        /// </summary>
        private double _CC_ClosingTime = 0.0704;
        /// <summary>
        /// Signal names for the phase currents. They are written verbatim as the expression of the
        /// I1, I2 and I3 cross-reference entries. Single-phase setups leave I2 and I3 out of the
        /// table.
        /// </summary>
        private string _I1 = string.Empty;
        private string _I2 = string.Empty;
        private string _I3 = string.Empty;
        /// <summary>
        /// Voltage signal names, bound to U1, U2 and U3 in the cross-reference table the same way
        /// as the currents.
        /// </summary>
        private string _U1 = string.Empty;
        private string _U2 = string.Empty;
        private string _U3 = string.Empty;
        /// <summary>
        /// Bound to OpenCoil (and the next field to CloseCoil) when
        /// CommonSetup.UseOpenCloseControllingTravelSignal is set. Those names are the inputs of
        /// the STLX_GetActionTime formulas in the open and close blocks.
        /// </summary>
        private string _ItrOpen = string.Empty;
        private string _ItrClose = string.Empty;
        /// <summary>
        /// Bound to the Travel cross-reference entry when CommonSetup.UseTravelSignal is set. The
        /// travel-level searches and the travel block read it as Formula.Travel.
        /// </summary>
        private string _Travel = string.Empty;
        private bool _useUserKeyOverruling = false;
        /// <summary>
        /// Chooses between the STLX_ and the plain STL start and end function names returned by
        /// SignalStart and SignalEnd.
        /// </summary>
        private bool _useSTLX = false;
        private bool _DisplayGroupVoltagesCurrents = false;

        #endregion

        #region Properties

        /// <summary>
        /// Like the other public properties, this is a plain pass-through with no range check, so
        /// whatever value is set reaches the formula text unchanged.
        /// </summary>
        public double CS_LevelOpen
        {
            get { return _CS_LevelOpen; }
            set { _CS_LevelOpen = value; }
        }

        public double CC_LevelClose
        {
            get { return _CC_LevelClose; }
            set { _CC_LevelClose = value; }
        }

        public double CS_OpeningTime
        {
            get { return _CS_OpeningTime; }
            set { _CS_OpeningTime = value; }
        }

        public double CC_ClosingTime
        {
            get { return _CC_ClosingTime; }
            set { _CC_ClosingTime = value; }
        }

        /// <summary>
        /// Setting null here is tolerated by the formula builder, which substitutes an empty
        /// expression through the ?? "" guard in the cross-reference table.
        /// </summary>
        public string I1
        {
            get { return _I1; }
            set { _I1 = value; }
        }

        public string I2
        {
            get { return _I2; }
            set { _I2 = value; }
        }

        public string I3
        {
            get { return _I3; }
            set { _I3 = value; }
        }

        public string U1
        {
            get { return _U1; }
            set { _U1 = value; }
        }

        public string U2
        {
            get { return _U2; }
            set { _U2 = value; }
        }

        public string U3
        {
            get { return _U3; }
            set { _U3 = value; }
        }

        public string ItrOpen
        {
            get { return _ItrOpen; }
            set { _ItrOpen = value; }
        }

        public string ItrClose
        {
            get { return _ItrClose; }
            set { _ItrClose = value; }
        }

        public string Travel
        {
            get { return _Travel; }
            set { _Travel = value; }
        }

        public bool UseUserKeyOverruling
        {
            get { return _useUserKeyOverruling; }
            set { _useUserKeyOverruling = value; }
        }

        public bool UseSTLX
        {
            get { return _useSTLX; }
            set { _useSTLX = value; }
        }

        public bool DisplayGroupVoltagesCurrents
        {
            get { return _DisplayGroupVoltagesCurrents; }
            set { _DisplayGroupVoltagesCurrents = value; }
        }

        #endregion

        #region Private properties

        /// <summary>
        /// Returns the bare function name, and callers prepend "@" when building the expression. It
        /// serves the start-of-current searches after closing. The start-voltage searches and the
        /// closing travel search start write their function names directly, so changing UseSTLX
        /// does not affect those.
        /// </summary>
        private string SignalStart
        {
            get
            {
                if (UseSTLX)
                {
                    return "STLX_SignalStart";
                }
                return "STLSignalStart";
            }
        }

        /// <summary>
        /// Serves the end-of-current searches in both open blocks and the text line that names the
        /// function. O2_StartTravelOpenSearch writes STLX_SignalEnd directly and does not follow
        /// this switch.
        /// </summary>
        private string SignalEnd
        {
            get
            {
                if (UseSTLX)
                {
                    return "STLX_SignalEnd";
                }
                return "STLSignalEnd";
            }
        }

        #endregion

        #region xml api

        /// <summary>
        /// Reads the settings from the child node "HPHVSwitchGearOCO" under the given parent.
        /// Returns false when that node is missing, when the base load fails or when a read throws.
        /// Base settings are read from inside that child node, so they must be written there too,
        /// as SaveToXml does.
        /// </summary>
        internal override bool LoadFromXml(System.Xml.XmlNode xmlParentNode)
        {
            try
            {
                System.Xml.XmlNode xmlNode = XmlTools.XmlHelper.GetNode(xmlParentNode, "HPHVSwitchGearOCO");
                if (xmlNode == null)
                {
                    return false;
                }

                // The base class receives the child node, not the parent, so base and derived
                // elements share one node.
                if (!base.LoadFromXml(xmlNode))
                {
                    return false;
                }

                // Each read passes the helper the element name and the property's current value,
                // and the result replaces the property. The element names must stay identical to
                // those written in SaveToXml for a saved setup to load back.
                CS_LevelOpen = XmlTools.XmlHelper.GetElement(xmlNode, "CS_LevelOpen", CS_LevelOpen);
                CC_LevelClose = XmlTools.XmlHelper.GetElement(xmlNode, "CC_LevelClose", CC_LevelClose);
                CS_OpeningTime = XmlTools.XmlHelper.GetElement(xmlNode, "CS_OpeningTime", CS_OpeningTime);
                CC_ClosingTime = XmlTools.XmlHelper.GetElement(xmlNode, "CC_ClosingTime", CC_ClosingTime);
                I1 = XmlTools.XmlHelper.GetElement(xmlNode, "I1", I1);
                I2 = XmlTools.XmlHelper.GetElement(xmlNode, "I2", I2);
                I3 = XmlTools.XmlHelper.GetElement(xmlNode, "I3", I3);
                U1 = XmlTools.XmlHelper.GetElement(xmlNode, "U1", U1);
                U2 = XmlTools.XmlHelper.GetElement(xmlNode, "U2", U2);
                U3 = XmlTools.XmlHelper.GetElement(xmlNode, "U3", U3);
                ItrOpen = XmlTools.XmlHelper.GetElement(xmlNode, "ItrOpen", ItrOpen);
                ItrClose = XmlTools.XmlHelper.GetElement(xmlNode, "ItrClose", ItrClose);
                Travel = XmlTools.XmlHelper.GetElement(xmlNode, "Travel", Travel);
                // The bool and string reads follow the same pattern as the doubles; the type of
                // the passed value matches the property being filled.
                UseUserKeyOverruling = XmlTools.XmlHelper.GetElement(xmlNode, "UseUserKeyOverruling", UseUserKeyOverruling);
                UseSTLX = XmlTools.XmlHelper.GetElement(xmlNode, "UseSTLX", UseSTLX);
                DisplayGroupVoltagesCurrents = XmlTools.XmlHelper.GetElement(xmlNode, "DisplayGroupVoltagesCurrents", DisplayGroupVoltagesCurrents);
            }
            catch (System.Exception X)
            {
                // something gone wrong
                Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(X);
                // An exception midway leaves the properties read before it already updated, so a
                // false result can follow a partial load.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes the counterpart of LoadFromXml: creates the "HPHVSwitchGearOCO" node, lets the
        /// base class write into it, then adds one element per property. Node creation and the base
        /// save run before the try block, so only exceptions from the element writes are caught and
        /// turned into false.
        /// </summary>
        internal override bool SaveToXml(System.Xml.XmlDocument xmlDoc, System.Xml.XmlNode xmlParent)
        {
            System.Xml.XmlNode xmlNode = XmlTools.XmlHelper.CreateNode(xmlDoc, xmlParent, "HPHVSwitchGearOCO");
            if (xmlNode == null)
            {
                return false;
            }

            if (!base.SaveToXml(xmlDoc, xmlNode))
            {
                return false;
            }

            try
            {
                // Element order need not match the reads, but names and value types must, since
                // LoadFromXml asks for each element by name and passes a value of the property's
                // type.
                XmlTools.XmlHelper.CreateAndFillElement(xmlDoc, xmlNode, "CS_LevelOpen", CS_LevelOpen);
                XmlTools.XmlHelper.CreateAndFillElement(xmlDoc, xmlNode, "CC_LevelClose", CC_LevelClose);
                XmlTools.XmlHelper.CreateAndFillElement(xmlDoc, xmlNode, "CS_OpeningTime", CS_OpeningTime);
                XmlTools.XmlHelper.CreateAndFillElement(xmlDoc, xmlNode, "CC_ClosingTime", CC_ClosingTime);
                XmlTools.XmlHelper.CreateAndFillElement(xmlDoc, xmlNode, "I1", I1);
                XmlTools.XmlHelper.CreateAndFillElement(xmlDoc, xmlNode, "I2", I2);
                XmlTools.XmlHelper.CreateAndFillElement(xmlDoc, xmlNode, "I3", I3);
                XmlTools.XmlHelper.CreateAndFillElement(xmlDoc, xmlNode, "U1", U1);
                XmlTools.XmlHelper.CreateAndFillElement(xmlDoc, xmlNode, "U2", U2);
                XmlTools.XmlHelper.CreateAndFillElement(xmlDoc, xmlNode, "U3", U3);
                XmlTools.XmlHelper.CreateAndFillElement(xmlDoc, xmlNode, "ItrOpen", ItrOpen);
                XmlTools.XmlHelper.CreateAndFillElement(xmlDoc, xmlNode, "ItrClose", ItrClose);
                XmlTools.XmlHelper.CreateAndFillElement(xmlDoc, xmlNode, "Travel", Travel);
                XmlTools.XmlHelper.CreateAndFillElement(xmlDoc, xmlNode, "UseUserKeyOverruling", UseUserKeyOverruling);
                XmlTools.XmlHelper.CreateAndFillElement(xmlDoc, xmlNode, "UseSTLX", UseSTLX);
                XmlTools.XmlHelper.CreateAndFillElement(xmlDoc, xmlNode, "DisplayGroupVoltagesCurrents", DisplayGroupVoltagesCurrents);
            }
            catch (System.Exception X)
            {
                // something gone wrong
                Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(X);
                return false;
            }

            return true;
        }

        #endregion

        #region Formula creation

        /// <summary>
        /// Appends to the caller's list without clearing it, so entries already in the list stay
        /// above the generated block. The two text lines and the "Switchgear Formulas" region
        /// bracket everything CreateFormulaBlocks emits.
        /// </summary>
        internal void CreateFormulas(System.Collections.Generic.List<HPHVFormula> lstReviewFormulas, CommonSetup commonSetup)
        {
            lstReviewFormulas.Add(new HPHVFormula("*** Automatic formulas are created below this line, you can add your own formulas above this line or at the bottom ***"));
            lstReviewFormulas.Add(new HPHVFormula("#region Switchgear Formulas"));
            CreateFormulaBlocks(lstReviewFormulas, commonSetup);
            lstReviewFormulas.Add(new HPHVFormula("#endregion Switchgear Formulas"));
            lstReviewFormulas.Add(new HPHVFormula("*** Automatic created formulas are finished, below this line you can add your own formulas ***"));
        }

        /// <summary>
        /// The block order matters for the names. The close block reads O1_CSTime, O1_I1_EndCurrent
        /// and, in Travel mode, O1_LevelCrossingDirection. The second open reads C_CCTime. The type
        /// and travel blocks read results from all of them.
        /// </summary>
        internal void CreateFormulaBlocks(System.Collections.Generic.List<HPHVFormula> lstReviewFormulas, CommonSetup commonSetup)
        {
            CreateFormulasHeader(lstReviewFormulas, commonSetup);
            CreateFormulasCrossReferences(lstReviewFormulas, commonSetup);
            CreateFormulasConstants(lstReviewFormulas, commonSetup);
            CreateFormulasFirstOpen(lstReviewFormulas, commonSetup);
            CreateFormulasClose(lstReviewFormulas, commonSetup);
            // For the OC sequence nothing with the O2_ prefix is emitted, which is why
            // CreateFormulasOCOType and CreateFormulasTravel test the sequence again before
            // referring to O2_ names.
            if (SwitchingSequence == HPHV_SwitchingSequence.OCO)
            {
                CreateFormulasSecondOpen(lstReviewFormulas, commonSetup);
            }
            CreateFormulasOCOType(lstReviewFormulas);
            // The travel block is emitted when a travel signal is configured and the timing does
            // not come from the trigger.
            if (commonSetup.UseTravelSignal && TimeControlMethod != HPHV_TimeControlMethod.Trigger)
            {
                CreateFormulasTravel(lstReviewFormulas, commonSetup);
            }
        }

        /// <summary>
        /// Emits three description lines: the sequence and phase count, the timing source, and a
        /// creation stamp. Any TimeControlMethod other than Travel or OpenCloseSignals falls to the
        /// trigger wording.
        /// </summary>
        private void CreateFormulasHeader(System.Collections.Generic.List<HPHVFormula> lstReviewFormulas, CommonSetup commonSetup)
        {
            string phaseText = (commonSetup.SinglePhase) ? "single phase" : "three phase";

            // For a three-phase OCO setup this yields the text: Calculations for a three phase
            // "O-CO sequence".
            string sDescription = (SwitchingSequence == HPHV_SwitchingSequence.OCO) ? $"Calculations for a {phaseText} \"O-CO sequence\"" : $"Calculations for a {phaseText} \"OC sequence\"";
            lstReviewFormulas.Add(new HPHVFormula(sDescription));

            switch (TimeControlMethod)
            {
                case HPHV_TimeControlMethod.Travel:
                    lstReviewFormulas.Add(new HPHVFormula("The travel signal is used for timing the opening and closing of the switch"));
                    break;
                case HPHV_TimeControlMethod.OpenCloseSignals:
                    lstReviewFormulas.Add(new HPHVFormula("The open and close signals are used for timing the opening and closing of the switch"));
                    break;
                case HPHV_TimeControlMethod.Trigger:
                default:
                    lstReviewFormulas.Add(new HPHVFormula("The trigger is used for timing the opening and closing of the switch"));
                    break;
            }

            string sCompany = Helper.GetCompanyName();
            string sUsername = Helper.GetUserName();

            // The stamp uses DateTime.Now in local time plus the user and company names from
            // Helper, so two runs on the same settings produce different header lines.
            lstReviewFormulas.Add(new HPHVFormula($"Created at: {System.DateTime.Now} by {sUsername} ({sCompany})"));
        }

        /// <summary>
        /// Builds the table that binds each formula name used later (I1, U1, OpenCoil, Travel and
        /// the rest) to a configured signal name. A null signal name becomes an empty expression.
        /// Single-phase setups get only I1 and U1, which is why every later use of I2, I3, U2 or U3
        /// sits behind a SinglePhase check.
        /// </summary>
        private void CreateFormulasCrossReferences(System.Collections.Generic.List<HPHVFormula> lstReviewFormulas, CommonSetup commonSetup)
        {
            // first the cross references
            lstReviewFormulas.Add(new HPHVFormula(""));
            lstReviewFormulas.Add(new HPHVFormula("#region Cross reference table to define the signals"));
            lstReviewFormulas.Add(new HPHVFormula("I1", _I1 ?? ""));
            if (!commonSetup.SinglePhase)
            {
                lstReviewFormulas.Add(new HPHVFormula("I2", _I2 ?? ""));
                lstReviewFormulas.Add(new HPHVFormula("I3", _I3 ?? ""));
            }
            lstReviewFormulas.Add(new HPHVFormula("U1", _U1 ?? ""));
            if (!commonSetup.SinglePhase)
            {
                lstReviewFormulas.Add(new HPHVFormula("U2", _U2 ?? ""));
                lstReviewFormulas.Add(new HPHVFormula("U3", _U3 ?? ""));
            }
            // OpenCoil and CloseCoil are defined here only when the controlling-signal flag is
            // set. The STLX_GetActionTime formulas in the open and close blocks test the same
            // flag, so the two must stay in step.
            if (commonSetup.UseOpenCloseControllingTravelSignal)
            {
                lstReviewFormulas.Add(new HPHVFormula("OpenCoil", _ItrOpen ?? ""));
                lstReviewFormulas.Add(new HPHVFormula("CloseCoil", _ItrClose ?? ""));
            }
            // Travel appears only when UseTravelSignal is set. CreateFormulaBlocks gates the
            // travel block on the same flag.
            if (commonSetup.UseTravelSignal)
            {
                lstReviewFormulas.Add(new HPHVFormula("Travel", Travel ?? ""));
            }
            lstReviewFormulas.Add(new HPHVFormula("#endregion"));
        }

        /// <summary>
        /// Turns a time in seconds into text through the shared converter, passing 1 and the unit
        /// "s". The callers still pass "s" separately as the formula unit.
        /// </summary>
        private string ConvertTimeToString(double timeValueInSeconds)
        {
            return Core.Conversion.FloatingPoint.ConvertDoubleToString(timeValueInSeconds, 1, "s");
        }

        /// <summary>
        /// Emits the constants region: the no-load levels or times for the active timing method,
        /// then Frequency and WaveLength, then StartTime, which the crest searches and the travel
        /// extremes receive as an argument.
        /// </summary>
        private void CreateFormulasConstants(System.Collections.Generic.List<HPHVFormula> lstReviewFormulas, CommonSetup commonSetup)
        {
            lstReviewFormulas.Add(new HPHVFormula(""));
            lstReviewFormulas.Add(new HPHVFormula("#region Define constants"));
            if (TimeControlMethod == HPHV_TimeControlMethod.Travel)
            {
                // travel
                lstReviewFormulas.Add(new HPHVFormula("The contact separator and closure levels are measured during the NO-Load operation"));
                lstReviewFormulas.Add(new HPHVFormula("The contact separation travel level"));
                // The level is scaled by 1000 before formatting, so every formula that compares
                // against Formula.CS_LevelOpen works in the scaled unit, and the travel crossing
                // searches compare the travel signal against that scaled number.
                lstReviewFormulas.Add(new HPHVFormula("CS_LevelOpen", string.Format("{0}", CS_LevelOpen * 1000), "mm"));
                lstReviewFormulas.Add(new HPHVFormula("The contact closure travel level"));
                lstReviewFormulas.Add(new HPHVFormula("CC_LevelClose", string.Format("{0}", CC_LevelClose * 1000), "mm"));
            }
            else if (TimeControlMethod == HPHV_TimeControlMethod.OpenCloseSignals)
            {
                // open close
                lstReviewFormulas.Add(new HPHVFormula("The opening and closing times have been determined during the no-load test"));
                lstReviewFormulas.Add(new HPHVFormula("The opening time is the time difference between the first open action time and the contact separation"));
                lstReviewFormulas.Add(new HPHVFormula("CS_OpeningTime", ConvertTimeToString(CS_OpeningTime) ?? "", "s"));
                lstReviewFormulas.Add(new HPHVFormula("The closing time is the time difference between the closing action time and the contact closure"));
                lstReviewFormulas.Add(new HPHVFormula("CC_ClosingTime", ConvertTimeToString(CC_ClosingTime) ?? "", "s"));
            }
            else
            {
                // trigger
                lstReviewFormulas.Add(new HPHVFormula("The opening and closing times have been determined during the no-load test"));
                lstReviewFormulas.Add(new HPHVFormula("The opening time is the time difference between the first trigger and the contact separation"));
                // Trigger mode emits the same two time constants as OpenCloseSignals; only the
                // description text differs.
                lstReviewFormulas.Add(new HPHVFormula("CS_OpeningTime", ConvertTimeToString(CS_OpeningTime) ?? "", "s"));
                lstReviewFormulas.Add(new HPHVFormula("The closing time is the time difference between the second trigger and the contact closure"));
                lstReviewFormulas.Add(new HPHVFormula("CC_ClosingTime", ConvertTimeToString(CC_ClosingTime) ?? "", "s"));
            }

            lstReviewFormulas.Add(new HPHVFormula(""));
            lstReviewFormulas.Add(new HPHVFormula("The used frequency, needed by some STL functions"));

            // Frequency comes from CommonSetup, not from this object's saved settings.
            lstReviewFormulas.Add(new HPHVFormula("Frequency", string.Format("{0}", commonSetup.Frequency), "Hz"));
            // WaveLength is one period. At 50 Hz it is 1/50 = 0.02 s, and later searches offset by
            // multiples of it, for example four periods (0.08 s) after separation.
            lstReviewFormulas.Add(new HPHVFormula("WaveLength", "1/Formula.Frequency", "s"));

            lstReviewFormulas.Add(new HPHVFormula("The position used as starting position for finding the 1st action time"));
            // StartTime comes from @XFirst on I1. With overruling it is routed through
            // StartTimePredefined so an operator value in Active.UserData.StartTime can replace
            // it, and every formula that reads Formula.StartTime follows that choice.
            if (_useUserKeyOverruling)
            {
                lstReviewFormulas.Add(new HPHVFormula("StartTimePredefined", "@XFirst(Formula.I1)"));
                lstReviewFormulas.Add(new HPHVFormula("Use the manual start time value entered by the operator if this has been entered via a user key"));
                lstReviewFormulas.Add(new HPHVFormula("StartTime", "@IIF(Active.UserData.StartTime; Active.UserData.StartTime; Formula.StartTimePredefined)"));
            }
            else
            {
                lstReviewFormulas.Add(new HPHVFormula("The location from which the first open will be searched for"));
                lstReviewFormulas.Add(new HPHVFormula("StartTime", "@XFirst(Formula.I1)", "s"));
            }
            // close constants block
            lstReviewFormulas.Add(new HPHVFormula("#endregion"));
        }

        /// <summary>
        /// Emits the O1_ block in dependency order: action time, contact separation time O1_CSTime,
        /// opening time, breaking currents, crest positions, DC component, end of current, arcing
        /// time, start of voltage and recovery voltage. Most later formulas in this block and the
        /// following ones derive from O1_CSTime, so its definition comes first.
        /// </summary>
        private void CreateFormulasFirstOpen(System.Collections.Generic.List<HPHVFormula> lstReviewFormulas, CommonSetup commonSetup)
        {
            lstReviewFormulas.Add(new HPHVFormula(""));
            lstReviewFormulas.Add(new HPHVFormula("#region First Open; All formula names start with 'O1_'"));

            // find the contact separation time for the first open
            lstReviewFormulas.Add(new HPHVFormula("#region Finding Timing of the Open switching"));
            // With coil signals configured, the open action time is read from the open coil. In
            // Trigger mode without coil signals, O1_ActionTime is defined further down as a copy
            // of the first trigger time.
            if (commonSetup.UseOpenCloseControllingTravelSignal)
            {
                // get the open action time first
                lstReviewFormulas.Add(new HPHVFormula("First action time is the time that the open coil is switching the first time"));
                lstReviewFormulas.Add(new HPHVFormula("O1_ActionTime", "@STLX_GetActionTime(Formula.OpenCoil)"));
            }
            if (TimeControlMethod == HPHV_TimeControlMethod.Travel)
            {
                lstReviewFormulas.Add(new HPHVFormula("Travel signal used to find the CS time"));
                lstReviewFormulas.Add(new HPHVFormula("To prevent spikes we first search for a travel level between start and the CS_LevelOpen value"));
                lstReviewFormulas.Add(new HPHVFormula("Get the travel level at the start"));
                // The reference travel value is sampled at O1_ActionTime - 25m, in the
                // expression's own notation, so this formula needs O1_ActionTime to be defined.
                lstReviewFormulas.Add(new HPHVFormula("O1_TravelLevelAtStart", "@Value(Formula.Travel; Formula.O1_ActionTime - 25m)"));
                lstReviewFormulas.Add(new HPHVFormula("Calculate the level for doing the pre-level crossing search"));
                // Halfway level between the start value and the separation level. With a start
                // value of 0 and CS_LevelOpen emitted as -44.53, it is -22.265.
                lstReviewFormulas.Add(new HPHVFormula("O1_TravelLevelPreSearch", "(Formula.O1_TravelLevelAtStart + Formula.CS_LevelOpen)/2"));
                lstReviewFormulas.Add(new HPHVFormula("Get the location of the pre level crossing"));
                // The first crossing of that halfway level after the action time becomes the
                // starting point for the separation search below.
                lstReviewFormulas.Add(new HPHVFormula("O1_TravelPreLocation", "@NextLvlCross(Formula.Travel;  Formula.O1_ActionTime; Formula.O1_TravelLevelPreSearch )"));
                lstReviewFormulas.Add(new HPHVFormula("Check the level crossing direction"));
                lstReviewFormulas.Add(new HPHVFormula("O1_PreSeachLarger", "@GreaterThan(Formula.O1_TravelLevelPreSearch; Formula.O1_TravelLevelAtStart)"));
                // The direction is +1 when the halfway level lies above the start value and -1
                // otherwise; in the example above -22.265 is below 0, giving -1. The close block
                // reuses this direction with the sign flipped, and the second open reuses it
                // unchanged.
                lstReviewFormulas.Add(new HPHVFormula("O1_LevelCrossingDirection", "@IIF(Formula.O1_PreSeachLarger; 1; -1)"));
                lstReviewFormulas.Add(new HPHVFormula("Now search for the Contact Separation location"));
                if (_useUserKeyOverruling)
                {
                    // The name gets the Calc suffix so that the override formula emitted after the
                    // branches can own the name O1_CSTime.
                    lstReviewFormulas.Add(new HPHVFormula("O1_CSTimeCalc", "@NextLvlCross(Formula.Travel; Formula.O1_TravelPreLocation; Formula.CS_LevelOpen; Formula.O1_LevelCrossingDirection)"));
                }
                else
                {
                    lstReviewFormulas.Add(new HPHVFormula("O1_CSTime", "@NextLvlCross(Formula.Travel; Formula.O1_TravelPreLocation; Formula.CS_LevelOpen; Formula.O1_LevelCrossingDirection)"));
                }
            }
            else if (TimeControlMethod == HPHV_TimeControlMethod.OpenCloseSignals)
            {
                lstReviewFormulas.Add(new HPHVFormula("CS (Contact separation) Time is the Action Time + First Opening time"));
                if (_useUserKeyOverruling)
                {
                    // Here the separation time is plain arithmetic: action time plus the no-load
                    // opening time, for example 0.100 + 0.0638 = 0.1638 s.
                    lstReviewFormulas.Add(new HPHVFormula("O1_CSTimeCalc", "Formula.O1_ActionTime + Formula.CS_OpeningTime"));
                }
                else
                {
                    lstReviewFormulas.Add(new HPHVFormula("O1_CSTime", "Formula.O1_ActionTime + Formula.CS_OpeningTime"));
                }
            }
            else // trigger
            {
                lstReviewFormulas.Add(new HPHVFormula("CS (Contact separation) Time is the first trigger Time + Opening time"));
                // @TriggerTime with index 1 takes the first trigger on I1. The close and
                // second-open blocks use indices 2 and 3.
                lstReviewFormulas.Add(new HPHVFormula("O1_TriggerTime", "@TriggerTime(Formula.I1; 1)"));
                if (!commonSetup.UseOpenCloseControllingTravelSignal)
                {
                    // Keeps O1_ActionTime defined for the opening-time and travel formulas when no
                    // open-coil signal supplies it.
                    lstReviewFormulas.Add(new HPHVFormula("O1_ActionTime", "Formula.O1_TriggerTime")); // copy the action time
                }
                if (_useUserKeyOverruling)
                {
                    lstReviewFormulas.Add(new HPHVFormula("O1_CSTimeCalc", "Formula.O1_TriggerTime + Formula.CS_OpeningTime"));
                }
                else
                {
                    lstReviewFormulas.Add(new HPHVFormula("O1_CSTime", "Formula.O1_TriggerTime + Formula.CS_OpeningTime"));
                }
                lstReviewFormulas.Add(new HPHVFormula("", "")); // empty line
            }

            if (_useUserKeyOverruling)
            {
                lstReviewFormulas.Add(new HPHVFormula("Use the manual value entered by the operator if this has been entered via a user key"));
                // @IIF uses the user value itself as the condition, so O1_CSTimeCalc is used
                // whenever Active.UserData.O1.CSTime does not evaluate as true.
                lstReviewFormulas.Add(new HPHVFormula("O1_CSTime", "@IIF(Active.UserData.O1.CSTime; Active.UserData.O1.CSTime; Formula.O1_CSTimeCalc)"));
            }

            // opening time from the first open action
            lstReviewFormulas.Add(new HPHVFormula("Opening time"));
            // Opening time is measured from the action time. In OpenCloseSignals mode without an
            // override it reproduces CS_OpeningTime. An operator value of 0.170 s with the action
            // at 0.100 s gives 0.070 s.
            lstReviewFormulas.Add(new HPHVFormula("O1_OpeningTime", "Formula.O1_CSTime - Formula.O1_ActionTime"));

            // close find the contact separation time for the first open
            lstReviewFormulas.Add(new HPHVFormula("#endregion"));
            lstReviewFormulas.Add(new HPHVFormula(""));

            // find the breaking current at CSTime
            lstReviewFormulas.Add(new HPHVFormula("#region IBreaking is the 3  Crest RMS value of the current just before CSTime"));
            // Breaking current per phase from the three crests before separation. The three-phase
            // average divides the sum by 3, so 10, 11 and 12 give 11.
            lstReviewFormulas.Add(new HPHVFormula("O1_I1_Breaking", "@STLPrev3CrestRMS(Formula.I1; Formula.O1_CSTime)"));
            if (!commonSetup.SinglePhase)
            {
                lstReviewFormulas.Add(new HPHVFormula("O1_I2_Breaking", "@STLPrev3CrestRMS(Formula.I2; Formula.O1_CSTime)"));
                lstReviewFormulas.Add(new HPHVFormula("O1_I3_Breaking", "@STLPrev3CrestRMS(Formula.I3; Formula.O1_CSTime)"));
                lstReviewFormulas.Add(new HPHVFormula("O1_I_Breaking_Avr", "(Formula.O1_I1_Breaking + Formula.O1_I2_Breaking + Formula.O1_I3_Breaking) / 3"));
            }
            lstReviewFormulas.Add(new HPHVFormula("#endregion"));
            lstReviewFormulas.Add(new HPHVFormula(""));

            // Per-phase sub-regions exist only in three-phase mode. The #region and #endregion
            // lines balance in both paths, and edits must keep them balanced.
            lstReviewFormulas.Add(new HPHVFormula("#region Find the location of the three crests before CSTime per phase"));
            if (!commonSetup.SinglePhase)
            {
                lstReviewFormulas.Add(new HPHVFormula("#region Phase 1"));
            }
            // find the 3 last crest before the contact separation
            lstReviewFormulas.Add(new HPHVFormula("O1_I1_PrevCrest1", "@STLPrevCrestTime(Formula.I1; Formula.O1_CSTime; Formula.StartTime)"));
            // Crests are chained backwards: each search starts from the crest found before it, so
            // PrevCrest3 is the third crest before O1_CSTime. StartTime is passed to every one of
            // these searches.
            lstReviewFormulas.Add(new HPHVFormula("O1_I1_PrevCrest2", "@STLPrevCrestTime(Formula.I1; Formula.O1_I1_PrevCrest1; Formula.StartTime)"));
            lstReviewFormulas.Add(new HPHVFormula("O1_I1_PrevCrest3", "@STLPrevCrestTime(Formula.I1; Formula.O1_I1_PrevCrest2; Formula.StartTime)"));
            if (!commonSetup.SinglePhase)
            {
                lstReviewFormulas.Add(new HPHVFormula("#endregion"));
                lstReviewFormulas.Add(new HPHVFormula("#region Phase 2"));
                // find the 3 last crest before the contact separation
                lstReviewFormulas.Add(new HPHVFormula("O1_I2_PrevCrest1", "@STLPrevCrestTime(Formula.I2; Formula.O1_CSTime; Formula.StartTime)"));
                lstReviewFormulas.Add(new HPHVFormula("O1_I2_PrevCrest2", "@STLPrevCrestTime(Formula.I2; Formula.O1_I2_PrevCrest1; Formula.StartTime)"));
                lstReviewFormulas.Add(new HPHVFormula("O1_I2_PrevCrest3", "@STLPrevCrestTime(Formula.I2; Formula.O1_I2_PrevCrest2; Formula.StartTime)"));
                lstReviewFormulas.Add(new HPHVFormula("#endregion"));
                lstReviewFormulas.Add(new HPHVFormula("#region Phase 3"));
                // find the 3 last crest before the contact separation
                lstReviewFormulas.Add(new HPHVFormula("O1_I3_PrevCrest1", "@STLPrevCrestTime(Formula.I3; Formula.O1_CSTime; Formula.StartTime)"));
                lstReviewFormulas.Add(new HPHVFormula("O1_I3_PrevCrest2", "@STLPrevCrestTime(Formula.I3; Formula.O1_I3_PrevCrest1; Formula.StartTime)"));
                lstReviewFormulas.Add(new HPHVFormula("O1_I3_PrevCrest3", "@STLPrevCrestTime(Formula.I3; Formula.O1_I3_PrevCrest2; Formula.StartTime)"));
                lstReviewFormulas.Add(new HPHVFormula("#endregion"));
            }
            lstReviewFormulas.Add(new HPHVFormula("#endregion"));
            lstReviewFormulas.Add(new HPHVFormula("#region Calculate the DC component in the current at the contact separation point, three crests before separation time are used"));
            // The DC window starts a quarter period before the third crest and ends at separation.
            // With a WaveLength of 0.02 s and PrevCrest3 at 0.130 s, it starts at 0.125 s.
            lstReviewFormulas.Add(new HPHVFormula("O1_I1_DC", "@STL3CrestDC(Formula.I1; Formula.O1_CSTime; Formula.O1_I1_PrevCrest3 - 0.25 * Formula.WaveLength; Formula.O1_CSTime)"));
            if (!commonSetup.SinglePhase)
            {
                lstReviewFormulas.Add(new HPHVFormula("O1_I2_DC", "@STL3CrestDC(Formula.I2; Formula.O1_CSTime; Formula.O1_I2_PrevCrest3 - 0.25 * Formula.WaveLength; Formula.O1_CSTime)"));
                lstReviewFormulas.Add(new HPHVFormula("O1_I3_DC", "@STL3CrestDC(Formula.I3; Formula.O1_CSTime; Formula.O1_I3_PrevCrest3 - 0.25 * Formula.WaveLength; Formula.O1_CSTime)"));
            }
            lstReviewFormulas.Add(new HPHVFormula("#endregion"));

            // find the end of current after the first open
            lstReviewFormulas.Add(new HPHVFormula("#region Find the end of the current after the first open action"));
            // get a good estimate of end of current using the STL function
            lstReviewFormulas.Add(new HPHVFormula("Find the signal End using the extended STL function,  this function is using linear curve-fitting around the found STL end value"));
            // The text line names whichever end-of-current function UseSTLX selects, so it matches
            // the formulas that follow.
            lstReviewFormulas.Add(new HPHVFormula("First find this End of current position using the " + SignalEnd + " formula"));
            if (_useUserKeyOverruling)
            {
                // The end-of-current search receives the frequency, O1_CSTime plus four periods
                // (0.08 s later at 50 Hz) and the last crest before separation.
                lstReviewFormulas.Add(new HPHVFormula("O1_I1_EndCurrentCalc", "@" + SignalEnd + "(Formula.I1; Formula.Frequency; Formula.O1_CSTime + 4 *  Formula.WaveLength;  Formula.O1_I1_PrevCrest1)"));
                lstReviewFormulas.Add(new HPHVFormula("Now check if the value 'Active.UserData.O1.I1_EndCurrent' has been set by a user key set by the operator to overrule the calculated value "));
                // The arcing-time and start-voltage formulas read O1_I1_EndCurrent, so an operator
                // override here flows into them.
                lstReviewFormulas.Add(new HPHVFormula("O1_I1_EndCurrent", "@IIF(Active.UserData.O1.I1_EndCurrent; Active.UserData.O1.I1_EndCurrent; Formula.O1_I1_EndCurrentCalc)"));
            }
            else
            {
                lstReviewFormulas.Add(new HPHVFormula("O1_I1_EndCurrent", "@" + SignalEnd + "(Formula.I1; Formula.Frequency; Formula.O1_CSTime + 4 *  Formula.WaveLength;  Formula.O1_I1_PrevCrest1)"));
            }
            // Phases 2 and 3 repeat the phase 1 pattern, each with its own Calc name and its own
            // Active.UserData key.
            if (!commonSetup.SinglePhase)
            {
                if (_useUserKeyOverruling)
                {
                    lstReviewFormulas.Add(new HPHVFormula("O1_I2_EndCurrentCalc", "@" + SignalEnd + "(Formula.I2; Formula.Frequency; Formula.O1_CSTime + 4 *  Formula.WaveLength;  Formula.O1_I2_PrevCrest1)"));
                    lstReviewFormulas.Add(new HPHVFormula("Use the manual end of current time value entered by the operator if this has been entered via a user key"));
                    lstReviewFormulas.Add(new HPHVFormula("O1_I2_EndCurrent", "@IIF(Active.UserData.O1.I2_EndCurrent; Active.UserData.O1.I2_EndCurrent; Formula.O1_I2_EndCurrentCalc)"));
                    lstReviewFormulas.Add(new HPHVFormula("O1_I3_EndCurrentCalc", "@" + SignalEnd + "(Formula.I3; Formula.Frequency; Formula.O1_CSTime + 4 *  Formula.WaveLength;  Formula.O1_I3_PrevCrest1)"));
                    lstReviewFormulas.Add(new HPHVFormula("Use the manual end of current time value entered by the operator if this has been entered via a user key"));
                    lstReviewFormulas.Add(new HPHVFormula("O1_I3_EndCurrent", "@IIF(Active.UserData.O1.I3_EndCurrent; Active.UserData.O1.I3_EndCurrent; Formula.O1_I3_EndCurrentCalc)"));
                }
                else
                {
                    lstReviewFormulas.Add(new HPHVFormula("O1_I2_EndCurrent", "@" + SignalEnd + "(Formula.I2; Formula.Frequency; Formula.O1_CSTime + 4 *  Formula.WaveLength;  Formula.O1_I2_PrevCrest1)"));
                    lstReviewFormulas.Add(new HPHVFormula("O1_I3_EndCurrent", "@" + SignalEnd + "(Formula.I3; Formula.Frequency; Formula.O1_CSTime + 4 *  Formula.WaveLength;  Formula.O1_I3_PrevCrest1)"));
                }
            }
            lstReviewFormulas.Add(new HPHVFormula("#endregion"));
            lstReviewFormulas.Add(new HPHVFormula(""));

            // arcing time
            lstReviewFormulas.Add(new HPHVFormula("#region Calculate the Arcing time"));
            // Arcing time is end of current minus separation. With separation at 0.1638 s and end
            // at 0.1720 s, it is 0.0082 s.
            lstReviewFormulas.Add(new HPHVFormula("O1_I1_ArcingTime", "Formula.O1_I1_EndCurrent - Formula.O1_CSTime"));
            if (!commonSetup.SinglePhase)
            {
                lstReviewFormulas.Add(new HPHVFormula("O1_I2_ArcingTime", "Formula.O1_I2_EndCurrent - Formula.O1_CSTime"));
                lstReviewFormulas.Add(new HPHVFormula("O1_I3_ArcingTime", "Formula.O1_I3_EndCurrent - Formula.O1_CSTime"));
            }
            lstReviewFormulas.Add(new HPHVFormula("#endregion"));
            lstReviewFormulas.Add(new HPHVFormula(""));

            // find the start voltage
            lstReviewFormulas.Add(new HPHVFormula("#region Find the start of the voltage"));
            // The start-voltage search begins at the same phase's end of current and writes
            // STLSignalStart directly, regardless of UseSTLX.
            lstReviewFormulas.Add(new HPHVFormula("O1_U1_StartVoltage", "@STLSignalStart(Formula.U1; Formula.Frequency; Formula.O1_I1_EndCurrent)"));
            if (!commonSetup.SinglePhase)
            {
                lstReviewFormulas.Add(new HPHVFormula("O1_U2_StartVoltage", "@STLSignalStart(Formula.U2; Formula.Frequency; Formula.O1_I2_EndCurrent)"));
                lstReviewFormulas.Add(new HPHVFormula("O1_U3_StartVoltage", "@STLSignalStart(Formula.U3; Formula.Frequency; Formula.O1_I3_EndCurrent)"));
            }
            lstReviewFormulas.Add(new HPHVFormula("#endregion"));
            lstReviewFormulas.Add(new HPHVFormula(""));

            // find the voltage zero crossing after the start and calculate the recovery voltage
            lstReviewFormulas.Add(new HPHVFormula("#region Find the first voltage zero crossing from the start of the current"));

            lstReviewFormulas.Add(new HPHVFormula("Use the 3 Crest RMS calculation to calculate the recovery voltages"));
            // Recovery voltage is the RMS of the three crests after the first voltage zero
            // crossing that follows the voltage start, so each FirstZero is emitted before its
            // Recovery formula.
            lstReviewFormulas.Add(new HPHVFormula("O1_U1_FirstZero", "@STLNextZeroCrossing(Formula.U1; Formula.Frequency; Formula.O1_U1_StartVoltage)"));
            lstReviewFormulas.Add(new HPHVFormula("O1_U1_Recovery", "@STLNext3CrestRMS(Formula.U1; Formula.O1_U1_FirstZero)"));
            if (!commonSetup.SinglePhase)
            {
                lstReviewFormulas.Add(new HPHVFormula("O1_U2_FirstZero", "@STLNextZeroCrossing(Formula.U2; Formula.Frequency; Formula.O1_U2_StartVoltage)"));
                lstReviewFormulas.Add(new HPHVFormula("O1_U2_Recovery", "@STLNext3CrestRMS(Formula.U2; Formula.O1_U2_FirstZero)"));
                lstReviewFormulas.Add(new HPHVFormula("O1_U3_FirstZero", "@STLNextZeroCrossing(Formula.U3; Formula.Frequency; Formula.O1_U3_StartVoltage)"));
                lstReviewFormulas.Add(new HPHVFormula("O1_U3_Recovery", "@STLNext3CrestRMS(Formula.U3; Formula.O1_U3_FirstZero)"));
                // The average is emitted only with three phases, because U2 and U3 exist only
                // then.
                lstReviewFormulas.Add(new HPHVFormula("O1_U_Recovery_Avr", "(Formula.O1_U1_Recovery + Formula.O1_U2_Recovery + Formula.O1_U3_Recovery) / 3"));
            }


            lstReviewFormulas.Add(new HPHVFormula("#endregion"));

            // close first open block
            lstReviewFormulas.Add(new HPHVFormula("#endregion"));
        }

        /// <summary>
        /// Emits the C_ block: close action time, contact closure time C_CCTime, closing time,
        /// making current, applied voltage, start of current and pre-arcing time. It reads names
        /// from the first-open block, so it must follow CreateFormulasFirstOpen.
        /// </summary>
        private void CreateFormulasClose(System.Collections.Generic.List<HPHVFormula> lstReviewFormulas, CommonSetup commonSetup)
        {
            lstReviewFormulas.Add(new HPHVFormula(""));
            lstReviewFormulas.Add(new HPHVFormula("#region Close; All formula names start with 'C_'"));
            // find the action time for the first close
            if (commonSetup.UseOpenCloseControllingTravelSignal)
            {
                lstReviewFormulas.Add(new HPHVFormula("#region The Close Action time is determined from the Close Coil Signal"));
                lstReviewFormulas.Add(new HPHVFormula("It starts searching in time from the first contact separation time (O1_CSTime)"));
                // The close-coil search starts at O1_CSTime, so the first open's separation time
                // must already be defined.
                lstReviewFormulas.Add(new HPHVFormula("C_ActionTime", "@STLX_GetActionTime(Formula.CloseCoil; Formula.O1_CSTime)"));
                lstReviewFormulas.Add(new HPHVFormula("#endregion"));
            }

            // find the contact closing time for the first close
            lstReviewFormulas.Add(new HPHVFormula("#region Get the Contact Closing (CC) time, this is the time of the contact close switch event"));
            if (TimeControlMethod == HPHV_TimeControlMethod.Travel)
            {
                lstReviewFormulas.Add(new HPHVFormula("Use the Travel signal to find the CC (Contact Closing) time"));
                lstReviewFormulas.Add(new HPHVFormula("Closing  time is the time that the travel signal is passing the pre-defined distance level called CSLevelClose"));
                lstReviewFormulas.Add(new HPHVFormula("To prevent spikes we first search for a travel level just before the closing current starts"));
                lstReviewFormulas.Add(new HPHVFormula("Get the new start location for searching on the travel signal, this is 1.5 periods before the current starts"));
                // Search start for the closing travel: STLX_SignalStart on I1 from four periods
                // after the first end of current, moved back 1.5 periods. At 50 Hz, a current
                // start found at 0.300 s gives 0.300 - 0.030 = 0.270 s. This formula uses I1 and
                // the STLX_ name regardless of phase count or UseSTLX.
                lstReviewFormulas.Add(new HPHVFormula("C_StartTravelCloseSearch", "@STLX_SignalStart(Formula.I1; Formula.Frequency; Formula.O1_I1_EndCurrent + 4 * Formula.WaveLength) - 1.5 * Formula.WaveLength"));
                lstReviewFormulas.Add(new HPHVFormula("Get the level of the travel signal at this point"));
                lstReviewFormulas.Add(new HPHVFormula("C_TravelLevelAtStart", "@Value(Formula.Travel; Formula.C_StartTravelCloseSearch )"));
                lstReviewFormulas.Add(new HPHVFormula("Calculate the level for doing the pre level crossing search"));
                // Halfway level between the travel value at the search start and the closure
                // level, the same two-stage pattern as in the first open.
                lstReviewFormulas.Add(new HPHVFormula("C_TravelLevelPreSearch", "(Formula.C_TravelLevelAtStart + Formula.CC_LevelClose)/2"));
                lstReviewFormulas.Add(new HPHVFormula("Get the location of the pre level crossing"));
                lstReviewFormulas.Add(new HPHVFormula("C_TravelPreLocation", "@NextLvlCross(Formula.Travel; Formula.C_StartTravelCloseSearch; Formula.C_TravelLevelPreSearch )"));
                lstReviewFormulas.Add(new HPHVFormula("Now search for the Contact Separation location"));
                if (_useUserKeyOverruling)
                {
                    // Closure is searched in the opposite direction to the opening crossing, so an
                    // opening direction of -1 makes this +1. This requires
                    // O1_LevelCrossingDirection, which the Travel branch of the first open
                    // defines.
                    lstReviewFormulas.Add(new HPHVFormula("C_CCTimeCalc", "@NextLvlCross(Formula.Travel; Formula.C_TravelPreLocation; Formula.CC_LevelClose; -Formula.O1_LevelCrossingDirection)"));
                }
                else
                {
                    lstReviewFormulas.Add(new HPHVFormula("C_CCTime", "@NextLvlCross(Formula.Travel; Formula.C_TravelPreLocation; Formula.CC_LevelClose; -Formula.O1_LevelCrossingDirection)"));
                }
            }
            else if (TimeControlMethod == HPHV_TimeControlMethod.OpenCloseSignals)
            {
                lstReviewFormulas.Add(new HPHVFormula("The predefined Closing time will be used"));
                if (_useUserKeyOverruling)
                {
                    // Closure is the close action time plus the no-load closing time, for example
                    // 0.400 + 0.0704 = 0.4704 s. In this branch C_ActionTime comes from the
                    // close-coil formula above.
                    lstReviewFormulas.Add(new HPHVFormula("C_CCTimeCalc", "Formula.C_ActionTime + Formula.CC_ClosingTime"));
                }
                else
                {
                    lstReviewFormulas.Add(new HPHVFormula("C_CCTime", "Formula.C_ActionTime + Formula.CC_ClosingTime"));
                }
            }
            else // trigger
            {
                lstReviewFormulas.Add(new HPHVFormula("CC (Contact separation) Time is the second trigger Time + Closing time"));

                // The second trigger on I1 marks the close command; when no coil signal is used,
                // the next formula copies it into C_ActionTime.
                lstReviewFormulas.Add(new HPHVFormula("C_TriggerTime", "@TriggerTime(Formula.I1; 2)"));
                if (!commonSetup.UseOpenCloseControllingTravelSignal)
                {
                    lstReviewFormulas.Add(new HPHVFormula("C_ActionTime", "Formula.C_TriggerTime")); // copy the action time
                }
                if (_useUserKeyOverruling)
                {
                    lstReviewFormulas.Add(new HPHVFormula("C_CCTimeCalc", "Formula.C_TriggerTime + Formula.CC_ClosingTime"));
                }
                else
                {
                    lstReviewFormulas.Add(new HPHVFormula("C_CCTime", "Formula.C_TriggerTime + Formula.CC_ClosingTime"));
                }
            }

            if (_useUserKeyOverruling)
            {
                lstReviewFormulas.Add(new HPHVFormula("Use the manual value entered by the operator if this has been entered via a user key"));
                // Same override pattern as O1_CSTime. C_ClosingTime and every later C_ formula use
                // the possibly overridden C_CCTime.
                lstReviewFormulas.Add(new HPHVFormula("C_CCTime", "@IIF(Active.UserData.C.CCTime; Active.UserData.C.CCTime; Formula.C_CCTimeCalc)"));
            }

            lstReviewFormulas.Add(new HPHVFormula("Closing time"));
            // Closing time runs from the close action to contact closure; with 0.400 s and 0.4704
            // s it is 0.0704 s.
            lstReviewFormulas.Add(new HPHVFormula("C_ClosingTime", "Formula.C_CCTime - Formula.C_ActionTime"));
            lstReviewFormulas.Add(new HPHVFormula("#endregion"));
            lstReviewFormulas.Add(new HPHVFormula(""));

            // find the making current
            lstReviewFormulas.Add(new HPHVFormula("#region Calculate the making of the current, this is the next 3 crest RMS after the closing"));
            // The making current per phase is the RMS of the three crests after closure.
            lstReviewFormulas.Add(new HPHVFormula("C_I1_Make", "@STLNext3CrestRMS(Formula.I1; Formula.C_CCTime)"));
            if (!commonSetup.SinglePhase)
            {
                lstReviewFormulas.Add(new HPHVFormula("C_I2_Make", "@STLNext3CrestRMS(Formula.I2; Formula.C_CCTime)"));
                lstReviewFormulas.Add(new HPHVFormula("C_I3_Make", "@STLNext3CrestRMS(Formula.I3; Formula.C_CCTime)"));
                lstReviewFormulas.Add(new HPHVFormula("Take the average of the three make currents for the three different phases"));
                lstReviewFormulas.Add(new HPHVFormula("C_I_Make_Avr", "(Formula.C_I1_Make + Formula.C_I2_Make + Formula.C_I3_Make) / 3"));
            }
            lstReviewFormulas.Add(new HPHVFormula("#endregion"));

            // find the applied voltage just before closing
            lstReviewFormulas.Add(new HPHVFormula("#region Calculate the Applied Voltage"));
            lstReviewFormulas.Add(new HPHVFormula("The Applied Voltage is the 3 Crest RMS of the voltage just before closing"));
            // The applied voltage is taken from the crests before closure. O1_CSTime is passed as
            // a third argument, unlike the two-argument breaking-current calls.
            lstReviewFormulas.Add(new HPHVFormula("C_U1_Applied", "@STLPrev3CrestRMS(Formula.U1; Formula.C_CCTime; Formula.O1_CSTime)"));
            if (!commonSetup.SinglePhase)
            {
                lstReviewFormulas.Add(new HPHVFormula("C_U2_Applied", "@STLPrev3CrestRMS(Formula.U2; Formula.C_CCTime; Formula.O1_CSTime)"));
                lstReviewFormulas.Add(new HPHVFormula("C_U3_Applied", "@STLPrev3CrestRMS(Formula.U3; Formula.C_CCTime; Formula.O1_CSTime)"));
                lstReviewFormulas.Add(new HPHVFormula("C_U_Applied_Avr", "(Formula.C_U1_Applied + Formula.C_U2_Applied + Formula.C_U3_Applied) / 3"));
            }
            lstReviewFormulas.Add(new HPHVFormula("#endregion"));

            // find the start of the new current after closing
            lstReviewFormulas.Add(new HPHVFormula(""));
            lstReviewFormulas.Add(new HPHVFormula("#region Find the start of the current after the closing event"));
            if (_useUserKeyOverruling)
            {
                // The start-of-current search begins a quarter period before closure: 0.4704 -
                // 0.005 = 0.4654 s at 50 Hz. Its function name follows UseSTLX through
                // SignalStart.
                lstReviewFormulas.Add(new HPHVFormula("C_I1_StartCurrentCalc", "@" + SignalStart + "(Formula.I1; Formula.Frequency; Formula.C_CCTime - 0.25 * Formula.WaveLength)"));
                lstReviewFormulas.Add(new HPHVFormula("Use the manual entered start of current value by the operator if this has been entered via a user key"));
                lstReviewFormulas.Add(new HPHVFormula("C_I1_StartCurrent", "@IIF(Active.UserData.C.I1_StartCurrent; Active.UserData.C.I1_StartCurrent; Formula.C_I1_StartCurrentCalc)"));
            }
            else
            {
                lstReviewFormulas.Add(new HPHVFormula("C_I1_StartCurrent", "@" + SignalStart + "(Formula.I1; Formula.Frequency; Formula.C_CCTime - 0.25 * Formula.WaveLength)"));
            }
            if (!commonSetup.SinglePhase)
            {
                if (_useUserKeyOverruling)
                {
                    lstReviewFormulas.Add(new HPHVFormula("C_I2_StartCurrentCalc", "@" + SignalStart + "(Formula.I2; Formula.Frequency; Formula.C_CCTime - 0.25 * Formula.WaveLength)"));
                    lstReviewFormulas.Add(new HPHVFormula("Use the manual value entered by the operator if this has been entered via a user key"));
                    lstReviewFormulas.Add(new HPHVFormula("C_I2_StartCurrent", "@IIF(Active.UserData.C.I2_StartCurrent; Active.UserData.C.I2_StartCurrent; Formula.C_I2_StartCurrentCalc)"));
                    lstReviewFormulas.Add(new HPHVFormula("C_I3_StartCurrentCalc", "@" + SignalStart + "(Formula.I3; Formula.Frequency; Formula.C_CCTime - 0.25 * Formula.WaveLength)"));
                    lstReviewFormulas.Add(new HPHVFormula("Use the manual value entered by the operator if this has been entered via a user key"));
                    lstReviewFormulas.Add(new HPHVFormula("C_I3_StartCurrent", "@IIF(Active.UserData.C.I3_StartCurrent; Active.UserData.C.I3_StartCurrent; Formula.C_I3_StartCurrentCalc)"));
                }
                else
                {
                    lstReviewFormulas.Add(new HPHVFormula("C_I2_StartCurrent", "@" + SignalStart + "(Formula.I2; Formula.Frequency; Formula.C_CCTime - 0.25 * Formula.WaveLength)"));
                    lstReviewFormulas.Add(new HPHVFormula("C_I3_StartCurrent", "@" + SignalStart + "(Formula.I3; Formula.Frequency; Formula.C_CCTime - 0.25 * Formula.WaveLength)"));
                }
            }

            lstReviewFormulas.Add(new HPHVFormula("#endregion"));

            // pre-arcing
            lstReviewFormulas.Add(new HPHVFormula(""));
            lstReviewFormulas.Add(new HPHVFormula("#region Pre-Arcing time"));
            // Pre-arcing time is start of current minus closure, so it is negative when the found
            // start lies before C_CCTime; for example, 0.4690 - 0.4704 = -0.0014 s.
            lstReviewFormulas.Add(new HPHVFormula("C_I1_PreArcing", "Formula.C_I1_StartCurrent - Formula.C_CCTime"));
            if (!commonSetup.SinglePhase)
            {
                lstReviewFormulas.Add(new HPHVFormula("C_I2_PreArcing", "Formula.C_I2_StartCurrent - Formula.C_CCTime"));
                lstReviewFormulas.Add(new HPHVFormula("C_I3_PreArcing", "Formula.C_I3_StartCurrent - Formula.C_CCTime"));
            }
            lstReviewFormulas.Add(new HPHVFormula("#endregion"));

            // close the close block
            lstReviewFormulas.Add(new HPHVFormula("#endregion"));
        }

        /// <summary>
        /// Emits the O2_ block for the OCO sequence, mirroring the first open but anchored after
        /// the close. The coil search starts at C_CCTime, the third trigger is used, and travel
        /// timing reuses the first open's crossing direction.
        /// </summary>
        private void CreateFormulasSecondOpen(System.Collections.Generic.List<HPHVFormula> lstReviewFormulas, CommonSetup commonSetup)
        {
            lstReviewFormulas.Add(new HPHVFormula(""));
            lstReviewFormulas.Add(new HPHVFormula("#region Second Open; All formula names start with 'O2_'"));

            // find the second contact separation time for the second open
            lstReviewFormulas.Add(new HPHVFormula("#region Finding Timing of the second Open switching"));
            if (commonSetup.UseOpenCloseControllingTravelSignal)
            {
                // get the open action time first
                lstReviewFormulas.Add(new HPHVFormula("The second action time is the time that the open coil is switching after the previous closing time"));
                // The open-coil search starts at C_CCTime, which places the second action time
                // after the close.
                lstReviewFormulas.Add(new HPHVFormula("O2_ActionTime", "@STLX_GetActionTime(Formula.OpenCoil; Formula.C_CCTime)"));
            }
            if (TimeControlMethod == HPHV_TimeControlMethod.Travel)
            {
                lstReviewFormulas.Add(new HPHVFormula("Travel signal used to find the second CS time"));
                lstReviewFormulas.Add(new HPHVFormula("To prevent spikes we first search for a good starting point for searching on the travel signal"));
                // With coil signals, the reference travel is sampled at O2_ActionTime itself,
                // without the 25m offset used in the first open. Without coil signals, a start
                // point is derived from the current instead.
                if (commonSetup.UseOpenCloseControllingTravelSignal)
                {
                    lstReviewFormulas.Add(new HPHVFormula("Get the travel level at the second open action time"));
                    lstReviewFormulas.Add(new HPHVFormula("O2_TravelLevelAtStart", "@Value(Formula.Travel; Formula.O2_ActionTime)"));
                    lstReviewFormulas.Add(new HPHVFormula("Calculate the level for doing the pre level crossing search"));
                    lstReviewFormulas.Add(new HPHVFormula("O2_TravelLevelPreSearch", "(Formula.O2_TravelLevelAtStart + Formula.CS_LevelOpen)/2"));
                    lstReviewFormulas.Add(new HPHVFormula("Get the location of the pre level crossing"));
                    lstReviewFormulas.Add(new HPHVFormula("O2_TravelPreLocation", "@NextLvlCross(Formula.Travel; Formula.O2_ActionTime; Formula.O2_TravelLevelPreSearch)"));
                }
                else
                {
                    lstReviewFormulas.Add(new HPHVFormula("A good starting location is 2 periods before the end of the current"));
                    // Without an action time, the start point is two periods before the current
                    // end found by STLX_SignalEnd on I1, which receives C_CCTime plus 20 periods
                    // (0.4 s at 50 Hz) and C_CCTime. At 50 Hz, an end at 0.700 s gives 0.660 s.
                    lstReviewFormulas.Add(new HPHVFormula("O2_StartTravelOpenSearch", "@STLX_SignalEnd(Formula.I1; Formula.Frequency; Formula.C_CCTime + 20 *  Formula.WaveLength;  Formula.C_CCTime) - 2 * Formula.WaveLength\t"));
                    lstReviewFormulas.Add(new HPHVFormula("Get the travel level at this location"));
                    lstReviewFormulas.Add(new HPHVFormula("O2_TravelLevelAtStart", "@Value(Formula.Travel; Formula.O2_StartTravelOpenSearch)"));
                    lstReviewFormulas.Add(new HPHVFormula("Calculate the level for doing the pre level crossing search"));
                    lstReviewFormulas.Add(new HPHVFormula("O2_TravelLevelPreSearch", "(Formula.O2_TravelLevelAtStart + Formula.CS_LevelOpen)/2"));
                    lstReviewFormulas.Add(new HPHVFormula("Get the location of the pre level crossing"));
                    lstReviewFormulas.Add(new HPHVFormula("O2_TravelPreLocation", "@NextLvlCross(Formula.Travel; Formula.O2_StartTravelOpenSearch; Formula.O2_TravelLevelPreSearch)"));
                }
                lstReviewFormulas.Add(new HPHVFormula("CS (Contact separation) Time is the time when the travel signal crosses the level CS_LevelOpen"));
                if (_useUserKeyOverruling)
                {
                    // The second separation crosses in the same direction as the first, so
                    // O1_LevelCrossingDirection is reused without negation. This ties the second
                    // open to the Travel branch of the first.
                    lstReviewFormulas.Add(new HPHVFormula("O2_CSTimeCalc", "@NextLvlCross(Formula.Travel; Formula.O2_TravelPreLocation; Formula.CS_LevelOpen; Formula.O1_LevelCrossingDirection)"));
                }
                else
                {
                    lstReviewFormulas.Add(new HPHVFormula("O2_CSTime", "@NextLvlCross(Formula.Travel; Formula.O2_TravelPreLocation; Formula.CS_LevelOpen; Formula.O1_LevelCrossingDirection)"));
                }
            }
            else if (TimeControlMethod == HPHV_TimeControlMethod.OpenCloseSignals)
            {
                lstReviewFormulas.Add(new HPHVFormula("CS (Contact separation) Time is the Action Time + Opening time"));

                if (_useUserKeyOverruling)
                {
                    lstReviewFormulas.Add(new HPHVFormula("O2_CSTimeCalc", "Formula.O2_ActionTime + Formula.CS_OpeningTime"));
                }
                else
                {
                    lstReviewFormulas.Add(new HPHVFormula("O2_CSTime", "Formula.O2_ActionTime + Formula.CS_OpeningTime"));
                }
            }
            else // trigger
            {
                lstReviewFormulas.Add(new HPHVFormula("CS (Contact separation) Time is the third trigger Time + Opening time"));

                // The third trigger on I1 marks the second open command.
                lstReviewFormulas.Add(new HPHVFormula("O2_TriggerTime", "@TriggerTime(Formula.I1; 3)"));
                if (!commonSetup.UseOpenCloseControllingTravelSignal)
                {
                    lstReviewFormulas.Add(new HPHVFormula("O2_ActionTime", "Formula.O2_TriggerTime")); // copy the action time
                }
                if (_useUserKeyOverruling)
                {
                    lstReviewFormulas.Add(new HPHVFormula("O2_CSTimeCalc", "Formula.O2_TriggerTime + Formula.CS_OpeningTime"));
                }
                else
                {
                    lstReviewFormulas.Add(new HPHVFormula("O2_CSTime", "Formula.O2_TriggerTime + Formula.CS_OpeningTime"));
                }
                lstReviewFormulas.Add(new HPHVFormula("", "")); // empty line
            }

            if (_useUserKeyOverruling)
            {
                lstReviewFormulas.Add(new HPHVFormula("Use the manual value entered by the operator if this has been entered via a user key"));
                // The override key for this block is Active.UserData.O2.CSTime, separate from the
                // first open's key.
                lstReviewFormulas.Add(new HPHVFormula("O2_CSTime", "@IIF(Active.UserData.O2.CSTime; Active.UserData.O2.CSTime; Formula.O2_CSTimeCalc)"));
            }
            // opening time
            lstReviewFormulas.Add(new HPHVFormula("Opening time"));
            // Opening time of the second open, O2_CSTime minus O2_ActionTime, the same arithmetic
            // as O1_OpeningTime.
            lstReviewFormulas.Add(new HPHVFormula("O2_OpeningTime", "Formula.O2_CSTime - Formula.O2_ActionTime"));

            // close find the contact separation time for the second open
            lstReviewFormulas.Add(new HPHVFormula("#endregion"));
            lstReviewFormulas.Add(new HPHVFormula(""));

            // find the breaking current at O2_CSTime
            lstReviewFormulas.Add(new HPHVFormula("#region IBreaking is the 3 Crest RMS value of the current just before CSTime"));
            lstReviewFormulas.Add(new HPHVFormula("O2_I1_Breaking", "@STLPrev3CrestRMS(Formula.I1; Formula.O2_CSTime)"));
            if (!commonSetup.SinglePhase)
            {
                lstReviewFormulas.Add(new HPHVFormula("O2_I2_Breaking", "@STLPrev3CrestRMS(Formula.I2; Formula.O2_CSTime)"));
                lstReviewFormulas.Add(new HPHVFormula("O2_I3_Breaking", "@STLPrev3CrestRMS(Formula.I3; Formula.O2_CSTime)"));
                lstReviewFormulas.Add(new HPHVFormula("O2_I_Breaking_Avr", "(Formula.O2_I1_Breaking + Formula.O2_I2_Breaking + Formula.O2_I3_Breaking) / 3"));
            }
            lstReviewFormulas.Add(new HPHVFormula("#endregion"));
            lstReviewFormulas.Add(new HPHVFormula(""));

            lstReviewFormulas.Add(new HPHVFormula("#region Find the location of the three crests before the second CSTime per phase"));
            if (!commonSetup.SinglePhase)
            {
                lstReviewFormulas.Add(new HPHVFormula("#region Phase 1"));
            }
            // find the 3 last crest before the contact separation
            lstReviewFormulas.Add(new HPHVFormula("O2_I1_PrevCrest1", "@STLPrevCrestTime(Formula.I1; Formula.O2_CSTime; Formula.StartTime)"));
            // The crest searches before the second separation still receive StartTime, not a point
            // after the close.
            lstReviewFormulas.Add(new HPHVFormula("O2_I1_PrevCrest2", "@STLPrevCrestTime(Formula.I1; Formula.O2_I1_PrevCrest1; Formula.StartTime)"));
            lstReviewFormulas.Add(new HPHVFormula("O2_I1_PrevCrest3", "@STLPrevCrestTime(Formula.I1; Formula.O2_I1_PrevCrest2; Formula.StartTime)"));
            if (!commonSetup.SinglePhase)
            {
                lstReviewFormulas.Add(new HPHVFormula("#endregion"));
                lstReviewFormulas.Add(new HPHVFormula("#region Phase 2"));
                // find the 3 last crest before the contact separation
                lstReviewFormulas.Add(new HPHVFormula("O2_I2_PrevCrest1", "@STLPrevCrestTime(Formula.I2; Formula.O2_CSTime; Formula.StartTime)"));
                lstReviewFormulas.Add(new HPHVFormula("O2_I2_PrevCrest2", "@STLPrevCrestTime(Formula.I2; Formula.O2_I2_PrevCrest1; Formula.StartTime)"));
                lstReviewFormulas.Add(new HPHVFormula("O2_I2_PrevCrest3", "@STLPrevCrestTime(Formula.I2; Formula.O2_I2_PrevCrest2; Formula.StartTime)"));
                lstReviewFormulas.Add(new HPHVFormula("#endregion"));
                lstReviewFormulas.Add(new HPHVFormula("#region Phase 3"));
                // find the 3 last crest before the contact separation
                lstReviewFormulas.Add(new HPHVFormula("O2_I3_PrevCrest1", "@STLPrevCrestTime(Formula.I3; Formula.O2_CSTime; Formula.StartTime)"));
                lstReviewFormulas.Add(new HPHVFormula("O2_I3_PrevCrest2", "@STLPrevCrestTime(Formula.I3; Formula.O2_I3_PrevCrest1; Formula.StartTime)"));
                lstReviewFormulas.Add(new HPHVFormula("O2_I3_PrevCrest3", "@STLPrevCrestTime(Formula.I3; Formula.O2_I3_PrevCrest2; Formula.StartTime)"));
                lstReviewFormulas.Add(new HPHVFormula("#endregion"));
            }
            lstReviewFormulas.Add(new HPHVFormula("#endregion"));
            lstReviewFormulas.Add(new HPHVFormula("#region Calculate the DC component in the current at the second contact separation point, three crests before separation time are used"));
            // Same quarter-period DC window as the first open, measured from the O2_ crests.
            lstReviewFormulas.Add(new HPHVFormula("O2_I1_DC", "@STL3CrestDC(Formula.I1; Formula.O2_CSTime; Formula.O2_I1_PrevCrest3 - 0.25 * Formula.WaveLength; Formula.O2_CSTime)"));
            if (!commonSetup.SinglePhase)
            {
                lstReviewFormulas.Add(new HPHVFormula("O2_I2_DC", "@STL3CrestDC(Formula.I2; Formula.O2_CSTime; Formula.O2_I2_PrevCrest3 - 0.25 * Formula.WaveLength; Formula.O2_CSTime)"));
                lstReviewFormulas.Add(new HPHVFormula("O2_I3_DC", "@STL3CrestDC(Formula.I3; Formula.O2_CSTime; Formula.O2_I3_PrevCrest3 - 0.25 * Formula.WaveLength; Formula.O2_CSTime)"));
            }
            lstReviewFormulas.Add(new HPHVFormula("#endregion"));

            // find the end of current after the second open
            lstReviewFormulas.Add(new HPHVFormula("#region Find the end of the current after the second open action"));
            // get a good estimate of end of current using the STL function
            lstReviewFormulas.Add(new HPHVFormula("Find the signal End using the extended STL function,  this function is using linear curve-fitting around the found STL end value"));
            lstReviewFormulas.Add(new HPHVFormula("First find this End of current position using the " + SignalEnd + " formula"));
            if (_useUserKeyOverruling)
            {
                // The end of current after the second separation uses the same four-period offset,
                // counted from O2_CSTime, and the O2 override keys.
                lstReviewFormulas.Add(new HPHVFormula("O2_I1_EndCurrentCalc", "@" + SignalEnd + "(Formula.I1; Formula.Frequency; Formula.O2_CSTime + 4 *  Formula.WaveLength;  Formula.O2_I1_PrevCrest1)"));
                lstReviewFormulas.Add(new HPHVFormula("Now check if the value 'Active.UserData.O2.I1_EndCurrent' has been set by a user key set by the operator to overrule the calculated value "));
                lstReviewFormulas.Add(new HPHVFormula("O2_I1_EndCurrent", "@IIF(Active.UserData.O2.I1_EndCurrent; Active.UserData.O2.I1_EndCurrent; Formula.O2_I1_EndCurrentCalc)"));
            }
            else
            {
                lstReviewFormulas.Add(new HPHVFormula("O2_I1_EndCurrent", "@" + SignalEnd + "(Formula.I1; Formula.Frequency; Formula.O2_CSTime + 4 *  Formula.WaveLength;  Formula.O2_I1_PrevCrest1)"));
            }
            if (!commonSetup.SinglePhase)
            {
                if (_useUserKeyOverruling)
                {
                    lstReviewFormulas.Add(new HPHVFormula("O2_I2_EndCurrentCalc", "@" + SignalEnd + "(Formula.I2; Formula.Frequency; Formula.O2_CSTime + 4 *  Formula.WaveLength;  Formula.O2_I2_PrevCrest1)"));
                    lstReviewFormulas.Add(new HPHVFormula("Use the manual value entered by the operator if this has been entered via a user key"));
                    lstReviewFormulas.Add(new HPHVFormula("O2_I2_EndCurrent", "@IIF(Active.UserData.O2.I2_EndCurrent; Active.UserData.O2.I2_EndCurrent; Formula.O2_I2_EndCurrentCalc)"));
                    lstReviewFormulas.Add(new HPHVFormula("O2_I3_EndCurrentCalc", "@" + SignalEnd + "(Formula.I3; Formula.Frequency; Formula.O2_CSTime + 4 *  Formula.WaveLength;  Formula.O2_I3_PrevCrest1)"));
                    lstReviewFormulas.Add(new HPHVFormula("Use the manual value entered by the operator if this has been entered via a user key"));
                    lstReviewFormulas.Add(new HPHVFormula("O2_I3_EndCurrent", "@IIF(Active.UserData.O2.I3_EndCurrent; Active.UserData.O2.I3_EndCurrent; Formula.O2_I3_EndCurrentCalc)"));
                }
                else
                {
                    lstReviewFormulas.Add(new HPHVFormula("O2_I2_EndCurrent", "@" + SignalEnd + "(Formula.I2; Formula.Frequency; Formula.O2_CSTime + 4 *  Formula.WaveLength;  Formula.O2_I2_PrevCrest1)"));
                    lstReviewFormulas.Add(new HPHVFormula("O2_I3_EndCurrent", "@" + SignalEnd + "(Formula.I3; Formula.Frequency; Formula.O2_CSTime + 4 *  Formula.WaveLength;  Formula.O2_I3_PrevCrest1)"));
                }
            }
            lstReviewFormulas.Add(new HPHVFormula("#endregion"));
            lstReviewFormulas.Add(new HPHVFormula(""));

            // arcing time second open action
            lstReviewFormulas.Add(new HPHVFormula("#region Calculate the Arcing time after second open action"));
            lstReviewFormulas.Add(new HPHVFormula("O2_I1_ArcingTime", "Formula.O2_I1_EndCurrent - Formula.O2_CSTime"));
            if (!commonSetup.SinglePhase)
            {
                lstReviewFormulas.Add(new HPHVFormula("O2_I2_ArcingTime", "Formula.O2_I2_EndCurrent - Formula.O2_CSTime"));
                lstReviewFormulas.Add(new HPHVFormula("O2_I3_ArcingTime", "Formula.O2_I3_EndCurrent - Formula.O2_CSTime"));
            }
            lstReviewFormulas.Add(new HPHVFormula("#endregion"));
            lstReviewFormulas.Add(new HPHVFormula(""));

            // find the start voltage
            lstReviewFormulas.Add(new HPHVFormula("#region Find the start of the voltage"));
            // The start-voltage and recovery formulas name the plain STL functions directly, as in
            // the first open.
            lstReviewFormulas.Add(new HPHVFormula("O2_U1_StartVoltage", "@STLSignalStart(Formula.U1; Formula.Frequency; Formula.O2_I1_EndCurrent)"));
            if (!commonSetup.SinglePhase)
            {
                lstReviewFormulas.Add(new HPHVFormula("O2_U2_StartVoltage", "@STLSignalStart(Formula.U2; Formula.Frequency; Formula.O2_I2_EndCurrent)"));
                lstReviewFormulas.Add(new HPHVFormula("O2_U3_StartVoltage", "@STLSignalStart(Formula.U3; Formula.Frequency; Formula.O2_I3_EndCurrent)"));
            }
            lstReviewFormulas.Add(new HPHVFormula("#endregion"));
            lstReviewFormulas.Add(new HPHVFormula(""));

            // find the voltage zero crossing after the start and calculate the recovery voltage
            lstReviewFormulas.Add(new HPHVFormula("#region Find the first voltage zero crossing from the start of the current of the second open action"));

            lstReviewFormulas.Add(new HPHVFormula("Use the 3 Crest RMS calculation to calculate the recovery voltages"));
            lstReviewFormulas.Add(new HPHVFormula("O2_U1_FirstZero", "@STLNextZeroCrossing(Formula.U1; Formula.Frequency; Formula.O2_U1_StartVoltage)"));
            lstReviewFormulas.Add(new HPHVFormula("O2_U1_Recovery", "@STLNext3CrestRMS(Formula.U1; Formula.O2_U1_FirstZero)"));
            if (!commonSetup.SinglePhase)
            {
                lstReviewFormulas.Add(new HPHVFormula("O2_U2_FirstZero", "@STLNextZeroCrossing(Formula.U2; Formula.Frequency; Formula.O2_U2_StartVoltage)"));
                lstReviewFormulas.Add(new HPHVFormula("O2_U2_Recovery", "@STLNext3CrestRMS(Formula.U2; Formula.O2_U2_FirstZero)"));
                lstReviewFormulas.Add(new HPHVFormula("O2_U3_FirstZero", "@STLNextZeroCrossing(Formula.U3; Formula.Frequency; Formula.O2_U3_StartVoltage)"));
                lstReviewFormulas.Add(new HPHVFormula("O2_U3_Recovery", "@STLNext3CrestRMS(Formula.U3; Formula.O2_U3_FirstZero)"));
                lstReviewFormulas.Add(new HPHVFormula("O2_U_Recovery_Avr", "(Formula.O2_U1_Recovery + Formula.O2_U2_Recovery + Formula.O2_U3_Recovery) / 3"));
            }

            lstReviewFormulas.Add(new HPHVFormula("#endregion"));
            // close second open block
            lstReviewFormulas.Add(new HPHVFormula("#endregion"));
        }

        /// <summary>
        /// Emits TestType, which reports how far the recorded sequence got, based on whether the
        /// closure and second-separation formulas evaluate as true.
        /// </summary>
        private void CreateFormulasOCOType(System.Collections.Generic.List<HPHVFormula> lstReviewFormulas)
        {
            lstReviewFormulas.Add(new HPHVFormula(""));
            lstReviewFormulas.Add(new HPHVFormula("#region Determine type of measurement"));
            if (SwitchingSequence == HPHV_SwitchingSequence.OCO)
            {
                lstReviewFormulas.Add(new HPHVFormula("TestTypeOorOC", "@IIF(Formula.C_CCTime; \"OC\"; \"O\")"));
                // Nested choice: with both C_CCTime and O2_CSTime true the result is "OCO". With
                // C_CCTime true but O2_CSTime not, TestTypeOorOC gives "OC". Otherwise the result
                // is "O".
                lstReviewFormulas.Add(new HPHVFormula("TestType", "@IIF(Formula.O2_CSTime; \"OCO\";  Formula.TestTypeOorOC)"));
            }
            else
            {
                // The OC sequence has no O2_ names, so the close result alone decides between "OC"
                // and "O".
                lstReviewFormulas.Add(new HPHVFormula("TestType", "@IIF(Formula.C_CCTime; \"OC\"; \"O\")"));
            }
            lstReviewFormulas.Add(new HPHVFormula("#endregion"));
        }

        /// <summary>
        /// Emits travel positions, travel distances, contact speeds and optional overlaps. In
        /// OpenCloseSignals mode the positions come from the smoothed travel sampled at action
        /// times. In Travel mode they come from extremes between event times. The region opened by
        /// either branch is closed by the last line of this method.
        /// </summary>
        private void CreateFormulasTravel(System.Collections.Generic.List<HPHVFormula> lstReviewFormulas, CommonSetup commonSetup)
        {
            lstReviewFormulas.Add(new HPHVFormula(""));

            if (TimeControlMethod == HPHV_TimeControlMethod.OpenCloseSignals)
            {
                lstReviewFormulas.Add(new HPHVFormula("#region Travel signals analysis using timing from the Open/Close signals"));
                // @Smooth with argument 20 is applied once here, and the position formulas below
                // sample TravelSmooth.
                lstReviewFormulas.Add(new HPHVFormula("TravelSmooth", "@Smooth(Formula.Travel; 20)"));
                lstReviewFormulas.Add(new HPHVFormula("TravelOpen1", "@Value(Formula.TravelSmooth; Formula.O1_ActionTime)"));
                // The close-side position is sampled two periods before the close action, which is
                // 0.04 s earlier at 50 Hz.
                lstReviewFormulas.Add(new HPHVFormula("TravelClose", "@Value(Formula.TravelSmooth; Formula.C_ActionTime - 2 * Formula.WaveLength)"));
                if (SwitchingSequence == HPHV_SwitchingSequence.OCO)
                {
                    // The second-open position is sampled half a period before the second open
                    // action. TravelClose2 then takes the extreme from O2_ActionTime on the side
                    // chosen by comparing TravelOpen1 with TravelClose.
                    lstReviewFormulas.Add(new HPHVFormula("TravelOpen2", "@Value(Formula.TravelSmooth; Formula.O2_ActionTime - 0.5 * Formula.WaveLength)"));
                    lstReviewFormulas.Add(new HPHVFormula("TravelOpen1LargerClose", "@GreaterThan(Formula.TravelOpen1; Formula.TravelClose)"));
                    lstReviewFormulas.Add(new HPHVFormula("TravelClose2", "@IIF(Formula.TravelOpen1LargerClose; @Min( Formula.TravelSmooth; Formula.O2_ActionTime); @Max( Formula.Travel; Formula.O2_ActionTime))"));
                }
                else
                {
                    lstReviewFormulas.Add(new HPHVFormula("TravelOpen1LargerClose", "@GreaterThan(Formula.TravelOpen1; Formula.TravelClose)"));
                    // For the OC sequence, TravelOpen2 is the extreme after closure on the side
                    // where the open position lay: a maximum when TravelOpen1 is above
                    // TravelClose, otherwise a minimum.
                    lstReviewFormulas.Add(new HPHVFormula("TravelOpen2", "@IIF(Formula.TravelOpen1LargerClose; @Max( Formula.TravelSmooth; Formula.C_CCTime); @Min( Formula.TravelSmooth; Formula.C_CCTime))"));
                }
            }
            else if (TimeControlMethod == HPHV_TimeControlMethod.Travel)
            {
                lstReviewFormulas.Add(new HPHVFormula("#region Travel signals analysis"));
                lstReviewFormulas.Add(new HPHVFormula("TravelSmooth", "@Smooth(Formula.Travel; 20)"));
                // The maximum and minimum from StartTime set the travel span, and their midpoint
                // decides polarity. With a maximum of 0 and a minimum of -200, the average is
                // -100.
                lstReviewFormulas.Add(new HPHVFormula("TravelMax", "@Max(Formula.Travel; Formula.StartTime)"));
                lstReviewFormulas.Add(new HPHVFormula("TravelMin", "@Min(Formula.Travel; Formula.StartTime)"));
                lstReviewFormulas.Add(new HPHVFormula("TravelAverage", "(Formula.TravelMax + Formula.TravelMin) / 2"));
                lstReviewFormulas.Add(new HPHVFormula("Get the start value of the travel, this is used to determine the polarity of the travel"));
                lstReviewFormulas.Add(new HPHVFormula("TravelStartval", "@Value(Formula.Travel; Formula.StartTime)"));
                lstReviewFormulas.Add(new HPHVFormula("Check if the start value of the travel is above the average value"));
                // A start value of 0 is above -100, so the flag is true: open positions are then
                // taken as maxima and closed positions as minima. A start value below the average
                // swaps the two.
                lstReviewFormulas.Add(new HPHVFormula("TravelStartvalLargerMean", "@GreaterThan(Formula.TravelStartval; Formula.TravelAverage)"));
                // TravelOpen1 is the extreme between StartTime and O1_CSTime. TravelClose is the
                // opposite extreme between O1_CSTime and C_CCTime.
                lstReviewFormulas.Add(new HPHVFormula("TravelOpen1", "@IIF(Formula.TravelStartvalLargerMean; @Max( Formula.TravelSmooth; Formula.StartTime; Formula.O1_CSTime); @Min( Formula.TravelSmooth; Formula.StartTime; Formula.O1_CSTime))"));
                lstReviewFormulas.Add(new HPHVFormula("TravelClose", "@IIF(Formula.TravelStartvalLargerMean; @Min( Formula.TravelSmooth; Formula.O1_CSTime; Formula.C_CCTime); @Max( Formula.TravelSmooth; Formula.O1_CSTime; Formula.C_CCTime))"));
                if (SwitchingSequence == HPHV_SwitchingSequence.OCO)
                {
                    // For OCO, the second open position is taken between closure and the second
                    // separation, and TravelClose2 is taken from the second separation onward.
                    lstReviewFormulas.Add(new HPHVFormula("TravelOpen2", "@IIF(Formula.TravelStartvalLargerMean; @Max( Formula.TravelSmooth; Formula.C_CCTime; Formula.O2_CSTime); @Min( Formula.TravelSmooth; Formula.C_CCTime; Formula.O2_CSTime))"));
                    lstReviewFormulas.Add(new HPHVFormula("TravelClose2", "@IIF(Formula.TravelStartvalLargerMean; @Min( Formula.TravelSmooth; Formula.O2_CSTime); @Max( Formula.Travel; Formula.O2_CSTime))"));
                }
                else
                {
                    lstReviewFormulas.Add(new HPHVFormula("TravelOpen2", "@IIF(Formula.TravelStartvalLargerMean; @Max( Formula.TravelSmooth; Formula.C_CCTime); @Min( Formula.TravelSmooth; Formula.C_CCTime))"));
                }
                lstReviewFormulas.Add(new HPHVFormula("", ""));
            }

            lstReviewFormulas.Add(new HPHVFormula("#region Travel distances, the distance the contact is moving during a switching operation"));
            // get the travel for the open operation
            lstReviewFormulas.Add(new HPHVFormula("The amount of travel during the first open action"));
            // Distances are differences of positions, so their sign follows the travel polarity:
            // TravelOpen1 of 0 and TravelClose of -200 give an O1_Travel of 200.
            lstReviewFormulas.Add(new HPHVFormula("O1_Travel", "Formula.TravelOpen1 - Formula.TravelClose"));

            // get the travel for the close operation
            lstReviewFormulas.Add(new HPHVFormula("The amount of travel during the close action"));
            // With the same numbers and TravelOpen2 at 0, C_Travel is -200 - 0 = -200.
            lstReviewFormulas.Add(new HPHVFormula("C_Travel", "Formula.TravelClose - Formula.TravelOpen2"));

            // get the travel for the second open operation
            if (SwitchingSequence == HPHV_SwitchingSequence.OCO)
            {
                lstReviewFormulas.Add(new HPHVFormula("The amount of travel during the second open action"));
                // Emitted only for OCO, because TravelClose2 exists only in that sequence.
                lstReviewFormulas.Add(new HPHVFormula("O2_Travel", "Formula.TravelOpen2 - Formula.TravelClose2"));
            }
            lstReviewFormulas.Add(new HPHVFormula("#endregion"));
            lstReviewFormulas.Add(new HPHVFormula(""));

            lstReviewFormulas.Add(new HPHVFormula("#region Travel speeds, the speed at contact separation or contact closure time"));
            // get the travel speed at CSTime and CCTime
            lstReviewFormulas.Add(new HPHVFormula("O1_TravelSpeed", "@STLContactSpeed(Formula.Travel; Formula.O1_CSTime)"));
            // Speeds are evaluated at the event times C_CCTime and O1_CSTime (plus O2_CSTime for
            // OCO), not at the travel positions above.
            lstReviewFormulas.Add(new HPHVFormula("C_TravelSpeed", "@STLContactSpeed(Formula.Travel; Formula.C_CCTime)"));
            if (SwitchingSequence == HPHV_SwitchingSequence.OCO)
            {
                lstReviewFormulas.Add(new HPHVFormula("O2_TravelSpeed", "@STLContactSpeed(Formula.Travel; Formula.O2_CSTime)"));
            }
            lstReviewFormulas.Add(new HPHVFormula("#endregion"));

            // get the travel overlap
            if (commonSetup.UseOpenCloseControllingTravelSignal || TimeControlMethod == HPHV_TimeControlMethod.Trigger)
            {
                lstReviewFormulas.Add(new HPHVFormula(""));
                lstReviewFormulas.Add(new HPHVFormula("#region Travel Overlap"));
                lstReviewFormulas.Add(new HPHVFormula("This is the distance between the contacts in the ActionTime position and the CSTime position"));
                // Overlap is the absolute travel difference between the action time and the
                // separation or closure time, so it is never negative; values of -2 and -44.53
                // give 42.53. It reads the action times, which come from the coil signals or the
                // trigger copies.
                lstReviewFormulas.Add(new HPHVFormula("O1_TravelOverlap", "@Abs(@Value(Formula.Travel; Formula.O1_CSTime) - @Value(Formula.Travel; Formula.O1_ActionTime))"));
                lstReviewFormulas.Add(new HPHVFormula("C_TravelOverlap", "@Abs(@Value(Formula.Travel; Formula.C_CCTime) - @Value(Formula.Travel; Formula.C_ActionTime))"));
                if (SwitchingSequence == HPHV_SwitchingSequence.OCO)
                {
                    lstReviewFormulas.Add(new HPHVFormula("O2_TravelOverlap", "@Abs(@Value(Formula.Travel; Formula.O2_CSTime) - @Value(Formula.Travel; Formula.O2_ActionTime))"));
                }
                lstReviewFormulas.Add(new HPHVFormula("#endregion"));
            }

            lstReviewFormulas.Add(new HPHVFormula("#endregion"));
        }
        #endregion
    }
}
