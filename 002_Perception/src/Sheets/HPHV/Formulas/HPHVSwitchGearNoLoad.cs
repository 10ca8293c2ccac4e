/*
 * Saves and loads the no-load switchgear settings to and from XML, and turns them into an ordered
 * list of formula rows for review. The settings are the signal names for up to three phases, the
 * open and close coil signals, a travel signal and an extra delay. LoadFromXml and SaveToXml each
 * work inside a child element named HPHVSwitchGearNoLoad and let the base class handle its part of
 * that element before touching this class's elements. CreateFormulas wraps CreateFormulaBlocks
 * between marker rows, and the blocks branch on the inherited SwitchingSequence and
 * TimeControlMethod and on flags in CommonSetup. Generated expressions refer to earlier rows by
 * Formula.<name>, so the emission order carries the data flow from action times to contact times,
 * durations, travel figures and the test type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Perception.Win32;
using Perception.XmlTools;

namespace Perception.Sheets.HPHV.Formulas
{
    /// <summary>
    /// Used for no-load or stress measurements
    /// </summary>
    internal class HPHVSwitchGearNoLoad : HPHVSwitchGearBase
    {
        #region Public properties
        /// <summary>
        /// The SWGR control signal for the first phase
        /// </summary>
        public string Ucs1
        {
            get { return _Ucs1; }
            set { _Ucs1 = value; }
        }

        /// <summary>
        /// The SWGR control signal for the second phase
        /// </summary>
        public string Ucs2
        {
            get { return _Ucs2; }
            set { _Ucs2 = value; }
        }

        /// <summary>
        /// The SWGR control signal for the third phase
        /// </summary>
        public string Ucs3
        {
            get { return _Ucs3; }
            set { _Ucs3 = value; }
        }

        /// <summary>
        /// The SWGR open control signal
        /// </summary>
        public string ItrOpen
        {
            get { return _ItrOpen; }
            set { _ItrOpen = value; }
        }

        /// <summary>
        /// The SWGR close control signal
        /// </summary>
        public string ItrClose
        {
            get { return _ItrClose; }
            set { _ItrClose = value; }
        }


        /// <summary>
        /// The travel control signal
        /// </summary>
        public string Travel
        {
            get { return _Travel; }
            set { _Travel = value; }
        }

        /// <summary>
        /// The extra delay of the SWGR action
        /// </summary>
        public double ExtraDelay
        {
            get { return _ExtraDelay; }
            set { _ExtraDelay = value; }
        }
        #endregion

        #region Internal Internal methods
        /// <summary>
        /// Load the object from a xml node
        /// </summary>
        /// <param name="xmlParentNode"></param>
        /// <returns></returns>
        internal override bool LoadFromXml(XmlNode xmlParentNode)
        {
            // Exceptions from the node lookup, the base load and the element reads are all
            // reported through PERC_ASSERT_FAILURE_EXCEPTION and turned into a false result.
            try
            {
                // Everything this class stores lives under a child named HPHVSwitchGearNoLoad, so
                // a parent without that child yields false and leaves every property as it was.
                var xmlSetupNode = XmlHelper.GetNode(xmlParentNode, "HPHVSwitchGearNoLoad");
                if (xmlSetupNode == null)
                    return false;
                // The base class reads its part from the same child node, and if it fails, none of
                // this class's elements are read.
                if (!base.LoadFromXml(xmlSetupNode))
                    return false;

                // Each read passes the current property value as the third argument, which before
                // any load is an empty string, or 0.0001 for ExtraDelay. The element names here
                // must stay identical to those written in SaveToXml.
                ExtraDelay = XmlHelper.GetElement(xmlSetupNode, "ExtraDelay", ExtraDelay);
                // Properties are assigned one by one, so an exception part way through, for
                // example at Ucs2, leaves ExtraDelay and Ucs1 already updated even though the
                // method returns false.
                Ucs1 = XmlHelper.GetElement(xmlSetupNode, "Ucs1", Ucs1);
                Ucs2 = XmlHelper.GetElement(xmlSetupNode, "Ucs2", Ucs2);
                Ucs3 = XmlHelper.GetElement(xmlSetupNode, "Ucs3", Ucs3);
                ItrOpen = XmlHelper.GetElement(xmlSetupNode, "ItrOpen", ItrOpen);
                ItrClose = XmlHelper.GetElement(xmlSetupNode, "ItrClose", ItrClose);
                Travel = XmlHelper.GetElement(xmlSetupNode, "Travel", Travel);
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Save the object to a xml node
        /// </summary>
        /// <param name="xmlDoc"></param>
        /// <param name="xmlParent"></param>
        /// <returns></returns>
        internal override bool SaveToXml(XmlDocument xmlDoc, XmlNode xmlParent)
        {
            // The child node is created before the try block, so an exception from CreateNode or
            // from base.SaveToXml is not caught here. Only a null node or a false base result
            // returns false.
            var xmlNodeSetup = XmlHelper.CreateNode(xmlDoc, xmlParent, "HPHVSwitchGearNoLoad");
            if (xmlNodeSetup == null)
                return false;
            // Base data goes into the new child first, mirroring LoadFromXml, which hands the same
            // child to the base class.
            if (!base.SaveToXml(xmlDoc, xmlNodeSetup))
                return false;
            try
            {
                XmlHelper.CreateAndFillElement(xmlDoc, xmlNodeSetup, "ExtraDelay", ExtraDelay);
                // Casting the strings to object makes the compiler bind to the object-taking
                // overload of CreateAndFillElement rather than to any string-specific one, while
                // ExtraDelay binds to whichever overload best fits a double.
                XmlHelper.CreateAndFillElement(xmlDoc, xmlNodeSetup, "Ucs1", (object)Ucs1);
                XmlHelper.CreateAndFillElement(xmlDoc, xmlNodeSetup, "Ucs2", (object)Ucs2);
                XmlHelper.CreateAndFillElement(xmlDoc, xmlNodeSetup, "Ucs3", (object)Ucs3);
                XmlHelper.CreateAndFillElement(xmlDoc, xmlNodeSetup, "ItrOpen", (object)ItrOpen);
                XmlHelper.CreateAndFillElement(xmlDoc, xmlNodeSetup, "ItrClose", (object)ItrClose);
                XmlHelper.CreateAndFillElement(xmlDoc, xmlNodeSetup, "Travel", (object)Travel);
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Create the formulas for the no-load measurement
        /// </summary>
        internal void CreateFormulas(List<HPHVFormula> lstReviewFormulas, CommonSetup commonSetup)
        {
            // The two marker rows tell the user where hand-written formulas may go, and everything
            // between them, including the Switchgear Formulas region, comes from
            // CreateFormulaBlocks.
            lstReviewFormulas.Add(new HPHVFormula("*** Automatic formulas are created below this line, you can add your own formulas above this line or at the bottom ***"));
            lstReviewFormulas.Add(new HPHVFormula("#region Switchgear Formulas"));
            // CreateFormulaBlocks appends straight into the same list, so its rows land between
            // the region markers in the order they are emitted.
            CreateFormulaBlocks(lstReviewFormulas, commonSetup);
            lstReviewFormulas.Add(new HPHVFormula("#endregion Switchgear Formulas"));
            lstReviewFormulas.Add(new HPHVFormula("*** Automatic created formulas are finished, below this line you can add your own formulas ***"));
        }

        /// <summary>
        /// Create the formula blocks for the no-load measurement
        /// </summary>
        internal void CreateFormulaBlocks(List<HPHVFormula> lstReviewFormulas, CommonSetup commonSetup)
        {
            // GET a line with the switching sequence
            string sPhases;
            // The phase wording only affects the heading text, while the signal rows and per-phase
            // formulas further down branch on SinglePhase separately.
            if (commonSetup.SinglePhase)
                sPhases = "single phase";
            else
                sPhases = "three phase";
            string sTestType;
            // Any SwitchingSequence other than OCO takes the shorter-sequence branch, both here
            // and at every later OCO test in this method.
            if (SwitchingSequence == HPHV_SwitchingSequence.OCO)
            {
                sTestType = string.Format("Calculations for a {0} \"No-Load O-CO sequence\"", sPhases);
            }
            else
            {
                sTestType = string.Format("Calculations for a {0} \"No-Load CO sequence\"", sPhases);
            }
            lstReviewFormulas.Add(new HPHVFormula(sTestType));

            // The default arm gives any unlisted TimeControlMethod the trigger description, but
            // the action-time block below only emits formulas for the three named methods.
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

            // Get company string
            var sCompanyName = Helper.GetCompanyName();
            // Get username string
            var sUsername = Helper.GetUserName();
            // The header row records the creation moment from DateTime.Now, formatted with the
            // current culture, together with the user and company names returned by Helper.
            lstReviewFormulas.Add(new HPHVFormula(string.Format("Created at: {0} by {1} ({2})", DateTime.Now, sUsername, sCompanyName)));
            // Cross reference to signals
            lstReviewFormulas.Add(new HPHVFormula(""));
            lstReviewFormulas.Add(new HPHVFormula("#region Cross reference table to define the signals"));

            // Cross-reference rows bind the short names used in later expressions, such as Ucs1,
            // OpenCoil and Travel, to the configured signal names. The ?? operator turns a null
            // name into empty text, since the fields only become null if a setter assigns null.
            lstReviewFormulas.Add(new HPHVFormula("Ucs1", _Ucs1 ?? ""));
            // In single-phase setups only Ucs1 is bound, which matches the single-phase formulas
            // below that read only Formula.Ucs1.
            if (!commonSetup.SinglePhase)
            {
                lstReviewFormulas.Add(new HPHVFormula("Ucs2", _Ucs2 ?? ""));
                lstReviewFormulas.Add(new HPHVFormula("Ucs3", _Ucs3 ?? ""));
            }
            // OpenCoil and CloseCoil are bound only when UseOpenCloseControllingTravelSignal is
            // set. The action-time rows for both the Travel and the OpenCloseSignals methods read
            // these two names.
            if (commonSetup.UseOpenCloseControllingTravelSignal)
            {
                lstReviewFormulas.Add(new HPHVFormula("OpenCoil", _ItrOpen ?? ""));
                lstReviewFormulas.Add(new HPHVFormula("CloseCoil", _ItrClose ?? ""));
            }
            // The Travel row depends on UseTravelSignal, the same flag that gates the whole travel
            // section further down.
            if (commonSetup.UseTravelSignal)
            {
                lstReviewFormulas.Add(new HPHVFormula("Travel", Travel ?? ""));
            }

            lstReviewFormulas.Add(new HPHVFormula("#endregion"));

            // From here generate formulas according to methods
            lstReviewFormulas.Add(new HPHVFormula(""));
            // Each later STLX_GetActionTime call gets the previous action time as its second
            // argument, chaining O1 to C to O2. The O2 row exists only for OCO, and the close
            // formulas read O2_ActionTime only in that case.
            if (TimeControlMethod == HPHV_TimeControlMethod.OpenCloseSignals)
            {
                // first calculate the action times
                lstReviewFormulas.Add(new HPHVFormula("#region Calculate the operating time for each switching operation using the open and close signals"));
                lstReviewFormulas.Add(new HPHVFormula("O1_ActionTime", "@STLX_GetActionTime(Formula.OpenCoil)"));
                lstReviewFormulas.Add(new HPHVFormula("C_ActionTime", "@STLX_GetActionTime(Formula.CloseCoil; Formula.O1_ActionTime)"));
                if (SwitchingSequence == HPHV_SwitchingSequence.OCO)
                    lstReviewFormulas.Add(new HPHVFormula("O2_ActionTime", "@STLX_GetActionTime(Formula.OpenCoil; Formula.C_ActionTime)"));
            }
            // The travel-method rows use the same OpenCoil and CloseCoil expressions as the
            // open/close-signal method, and only the region heading differs.
            if (TimeControlMethod == HPHV_TimeControlMethod.Travel) // Use travel
            {
                lstReviewFormulas.Add(new HPHVFormula("#region Calculate the operating time for each switching operation using the travel signal"));
                lstReviewFormulas.Add(new HPHVFormula("O1_ActionTime", "@STLX_GetActionTime(Formula.OpenCoil)"));
                lstReviewFormulas.Add(new HPHVFormula("C_ActionTime", "@STLX_GetActionTime(Formula.CloseCoil; Formula.O1_ActionTime)"));
                if (SwitchingSequence == HPHV_SwitchingSequence.OCO)
                    lstReviewFormulas.Add(new HPHVFormula("O2_ActionTime", "@STLX_GetActionTime(Formula.OpenCoil; Formula.C_ActionTime)"));
            }
            // With the trigger method all three action times come from the Ucs1 signal, using
            // trigger numbers 1, 2 and 3 for O1, C and O2 in that order.
            if (TimeControlMethod == HPHV_TimeControlMethod.Trigger)  // Use trigger
            {
                lstReviewFormulas.Add(new HPHVFormula("#region Calculate the operating time for each switching operation using the trigger time and the separation voltages"));
                lstReviewFormulas.Add(new HPHVFormula("O1_ActionTime", "@TriggerTime(Formula.Ucs1; 1)"));
                lstReviewFormulas.Add(new HPHVFormula("C_ActionTime", "@TriggerTime(Formula.Ucs1; 2)"));
                if (SwitchingSequence == HPHV_SwitchingSequence.OCO)
                    lstReviewFormulas.Add(new HPHVFormula("O2_ActionTime", "@TriggerTime(Formula.Ucs1; 3)"));
            }
            // This single #endregion closes whichever of the three action-time regions was opened
            // above.
            lstReviewFormulas.Add(new HPHVFormula("#endregion"));

            lstReviewFormulas.Add(new HPHVFormula(""));
            if (SwitchingSequence == HPHV_SwitchingSequence.OCO)
            {
                lstReviewFormulas.Add(new HPHVFormula("#region Calculation for the first \"O\" from the sequence (\"OCO\"); The first contact open position on the contact signals"));
            }
            else
            {
                lstReviewFormulas.Add(new HPHVFormula("#region Calculation for the \"O\" from the sequence (\"OC\"); The contact open position on the contact signals"));
            }
            // The single-phase branch still defines the per-phase name O1_CSTime1 and then copies
            // it into O1_CSTime and O1_OpeningTime. That lets the travel, TSequence and TestType
            // rows use the aggregate names whatever the phase count.
            if (commonSetup.SinglePhase)
            {
                lstReviewFormulas.Add(new HPHVFormula("First Contact separation time"));
                // STLNoLoadOpen gets the first open action time and the close action time as its
                // second and third arguments. The opening time is separation time minus action
                // time, for example 0.052 - 0.020 = 0.032.
                lstReviewFormulas.Add(new HPHVFormula("O1_CSTime1", "@STLNoLoadOpen(Formula.Ucs1; Formula.O1_ActionTime; Formula.C_ActionTime)"));
                lstReviewFormulas.Add(new HPHVFormula("Duration of the first open action"));
                lstReviewFormulas.Add(new HPHVFormula("O1_OpeningTime1", "(Formula.O1_CSTime1 - Formula.O1_ActionTime)"));

                lstReviewFormulas.Add(new HPHVFormula("First Contact separation time"));
                lstReviewFormulas.Add(new HPHVFormula("O1_CSTime", "Formula.O1_CSTime1"));
                lstReviewFormulas.Add(new HPHVFormula("Duration of the first open action"));
                lstReviewFormulas.Add(new HPHVFormula("O1_OpeningTime", "Formula.O1_OpeningTime1"));
            }
            else
            {
                lstReviewFormulas.Add(new HPHVFormula("Phase1 First Contact separation time"));
                lstReviewFormulas.Add(new HPHVFormula("O1_CSTime1", "@STLNoLoadOpen(Formula.Ucs1; Formula.O1_ActionTime; Formula.C_ActionTime)"));
                lstReviewFormulas.Add(new HPHVFormula("Phase1 Duration of the first open action"));
                lstReviewFormulas.Add(new HPHVFormula("O1_OpeningTime1", "(Formula.O1_CSTime1 - Formula.O1_ActionTime)"));

                lstReviewFormulas.Add(new HPHVFormula("Phase2 First Contact separation time"));
                lstReviewFormulas.Add(new HPHVFormula("O1_CSTime2", "@STLNoLoadOpen(Formula.Ucs2; Formula.O1_ActionTime; Formula.C_ActionTime)"));
                lstReviewFormulas.Add(new HPHVFormula("Phase2 Duration of the first open action"));
                lstReviewFormulas.Add(new HPHVFormula("O1_OpeningTime2", "(Formula.O1_CSTime2 - Formula.O1_ActionTime)"));

                lstReviewFormulas.Add(new HPHVFormula("Phase3 First Contact separation time"));
                lstReviewFormulas.Add(new HPHVFormula("O1_CSTime3", "@STLNoLoadOpen(Formula.Ucs3; Formula.O1_ActionTime; Formula.C_ActionTime)"));
                lstReviewFormulas.Add(new HPHVFormula("Phase3 Duration of the first open action"));
                lstReviewFormulas.Add(new HPHVFormula("O1_OpeningTime3", "(Formula.O1_CSTime3 - Formula.O1_ActionTime)"));

                lstReviewFormulas.Add(new HPHVFormula("Time location of the first opening phase"));
                // All phases share one O1_ActionTime, so the phase with the earliest separation
                // also has the shortest opening time. For example, separations of 0.052, 0.050 and
                // 0.055 with an action time of 0.020 give opening times of 0.032, 0.030 and 0.035,
                // and both minima come from phase 2.
                lstReviewFormulas.Add(new HPHVFormula("O1_CSTime", "@MinNum(Formula.O1_CSTime1; Formula.O1_CSTime2; Formula.O1_CSTime3 )"));
                lstReviewFormulas.Add(new HPHVFormula("The shortest opening time will be used as the time needed to open the switch for the first time"));
                lstReviewFormulas.Add(new HPHVFormula("O1_OpeningTime", "@MinNum(Formula.O1_OpeningTime1; Formula.O1_OpeningTime2; Formula.O1_OpeningTime3 )"));
            }
            lstReviewFormulas.Add(new HPHVFormula("#endregion"));

            lstReviewFormulas.Add(new HPHVFormula(""));
            if (SwitchingSequence == HPHV_SwitchingSequence.OCO)
            {
                lstReviewFormulas.Add(new HPHVFormula("#region Calculation for the \"C\" from the sequence (\"OCO\"); The close position on the contact signals"));
            }
            else
            {
                lstReviewFormulas.Add(new HPHVFormula("#region Calculation for the \"C\" from the sequence (\"OC\"); The close position on the contact signals"));
            }

            // As with opening, single phase defines C_CCTime1 and C_ClosingTime1 and copies them
            // to the aggregate names read later by TSequence, the travel rows and TestType.
            if (commonSetup.SinglePhase)
            {
                lstReviewFormulas.Add(new HPHVFormula("Contact Closure time"));
                // For OCO the closure search also receives O2_ActionTime as a third argument, and
                // for OC it receives only the close action time.
                if (SwitchingSequence == HPHV_SwitchingSequence.OCO)
                    lstReviewFormulas.Add(new HPHVFormula("C_CCTime1", "@STLNoLoadClose(Formula.Ucs1; Formula.C_ActionTime; Formula.O2_ActionTime)"));
                else
                    lstReviewFormulas.Add(new HPHVFormula("C_CCTime1", "@STLNoLoadClose(Formula.Ucs1; Formula.C_ActionTime)"));

                lstReviewFormulas.Add(new HPHVFormula("The time needed to close the switch"));
                lstReviewFormulas.Add(new HPHVFormula("C_ClosingTime1", "(Formula.C_CCTime1 - Formula.C_ActionTime)"));

                lstReviewFormulas.Add(new HPHVFormula("Contact Closure time"));
                lstReviewFormulas.Add(new HPHVFormula("C_CCTime", "Formula.C_CCTime1"));
                lstReviewFormulas.Add(new HPHVFormula("The time needed to close the switch"));
                lstReviewFormulas.Add(new HPHVFormula("C_ClosingTime", "Formula.C_ClosingTime1"));
            }
            else
            {
                lstReviewFormulas.Add(new HPHVFormula("Phase1 Contact Closure time"));
                if (SwitchingSequence == HPHV_SwitchingSequence.OCO)
                    lstReviewFormulas.Add(new HPHVFormula("C_CCTime1", "@STLNoLoadClose(Formula.Ucs1; Formula.C_ActionTime; Formula.O2_ActionTime)"));
                else
                    lstReviewFormulas.Add(new HPHVFormula("C_CCTime1", "@STLNoLoadClose(Formula.Ucs1; Formula.C_ActionTime)"));
                lstReviewFormulas.Add(new HPHVFormula("C_ClosingTime1", "(Formula.C_CCTime1 - Formula.C_ActionTime)"));

                lstReviewFormulas.Add(new HPHVFormula("Phase2 Contact Closure time"));
                if (SwitchingSequence == HPHV_SwitchingSequence.OCO)
                    lstReviewFormulas.Add(new HPHVFormula("C_CCTime2", "@STLNoLoadClose(Formula.Ucs2; Formula.C_ActionTime; Formula.O2_ActionTime)"));
                else
                    lstReviewFormulas.Add(new HPHVFormula("C_CCTime2", "@STLNoLoadClose(Formula.Ucs2; Formula.C_ActionTime)"));
                lstReviewFormulas.Add(new HPHVFormula("Phase2 Duration of closing action"));
                lstReviewFormulas.Add(new HPHVFormula("C_ClosingTime2", "(Formula.C_CCTime2 - Formula.C_ActionTime)"));

                lstReviewFormulas.Add(new HPHVFormula("Phase3 Contact Closure time"));
                if (SwitchingSequence == HPHV_SwitchingSequence.OCO)
                    lstReviewFormulas.Add(new HPHVFormula("C_CCTime3", "@STLNoLoadClose(Formula.Ucs3; Formula.C_ActionTime; Formula.O2_ActionTime)"));
                else
                    lstReviewFormulas.Add(new HPHVFormula("C_CCTime3", "@STLNoLoadClose(Formula.Ucs3; Formula.C_ActionTime)"));
                lstReviewFormulas.Add(new HPHVFormula("Phase3 Duration of closing action"));
                lstReviewFormulas.Add(new HPHVFormula("C_ClosingTime3", "(Formula.C_CCTime3 - Formula.C_ActionTime)"));

                lstReviewFormulas.Add(new HPHVFormula("The shortest closing time will be used as the time needed to close the switch"));
                // One shared C_ActionTime means the shortest closing time and the earliest closure
                // (C_CCTime) come from the same phase. For example, closures of 0.340, 0.338 and
                // 0.345 after an action time of 0.300 give a closing time of 0.038 and a C_CCTime
                // of 0.338.
                lstReviewFormulas.Add(new HPHVFormula("C_ClosingTime", "@MinNum(Formula.C_ClosingTime1; Formula.C_ClosingTime2; Formula.C_ClosingTime3 )"));

                lstReviewFormulas.Add(new HPHVFormula("Time location of the first clearing phase"));
                lstReviewFormulas.Add(new HPHVFormula("C_CCTime", "@MinNum(Formula.C_CCTime1; Formula.C_CCTime2; Formula.C_CCTime3 )"));
            }

            lstReviewFormulas.Add(new HPHVFormula("#endregion"));
            lstReviewFormulas.Add(new HPHVFormula(""));
            // The second-opening region exists only for OCO. Its STLNoLoadOpen calls get just
            // O2_ActionTime, with no later action time as a third argument.
            if (SwitchingSequence == HPHV_SwitchingSequence.OCO)
            {
                lstReviewFormulas.Add(new HPHVFormula("#region Calculation for the second \"O\" from the sequence (\"OCO\"); The second contact open position on the contact signals"));

                if (commonSetup.SinglePhase)
                {
                    lstReviewFormulas.Add(new HPHVFormula("Second Contact separation time"));
                    // The single-phase second opening mirrors the first: the per-phase O2_CSTime1
                    // and O2_OpeningTime1 are copied to the aggregate names used by the travel and
                    // TestType rows.
                    lstReviewFormulas.Add(new HPHVFormula("O2_CSTime1", "@STLNoLoadOpen(Formula.Ucs1; Formula.O2_ActionTime)"));
                    lstReviewFormulas.Add(new HPHVFormula("Duration of the second open action"));
                    lstReviewFormulas.Add(new HPHVFormula("O2_OpeningTime1", "(Formula.O2_CSTime1 - Formula.O2_ActionTime)"));

                    lstReviewFormulas.Add(new HPHVFormula("Second Contact separation time"));
                    lstReviewFormulas.Add(new HPHVFormula("O2_CSTime", "Formula.O2_CSTime1"));
                    lstReviewFormulas.Add(new HPHVFormula("Duration of the second open action"));
                    lstReviewFormulas.Add(new HPHVFormula("O2_OpeningTime", "Formula.O2_OpeningTime1"));
                }
                else
                {
                    lstReviewFormulas.Add(new HPHVFormula("Phase1 Second Contact separation time"));
                    lstReviewFormulas.Add(new HPHVFormula("O2_CSTime1", "@STLNoLoadOpen(Formula.Ucs1; Formula.O2_ActionTime)"));
                    lstReviewFormulas.Add(new HPHVFormula("Phase1 Duration of the second open action"));
                    lstReviewFormulas.Add(new HPHVFormula("O2_OpeningTime1", "(Formula.O2_CSTime1 - Formula.O2_ActionTime)"));

                    lstReviewFormulas.Add(new HPHVFormula("Phase2 Second Contact separation time"));
                    lstReviewFormulas.Add(new HPHVFormula("O2_CSTime2", "@STLNoLoadOpen(Formula.Ucs2; Formula.O2_ActionTime)"));
                    lstReviewFormulas.Add(new HPHVFormula("Phase2 Duration of the second open action"));
                    lstReviewFormulas.Add(new HPHVFormula("O2_OpeningTime2", "(Formula.O2_CSTime2 - Formula.O2_ActionTime)"));

                    lstReviewFormulas.Add(new HPHVFormula("Phase3 Second Contact separation time"));
                    lstReviewFormulas.Add(new HPHVFormula("O2_CSTime3", "@STLNoLoadOpen(Formula.Ucs3; Formula.O2_ActionTime)"));
                    lstReviewFormulas.Add(new HPHVFormula("Phase3 Duration of the second open action"));
                    lstReviewFormulas.Add(new HPHVFormula("O2_OpeningTime3", "(Formula.O2_CSTime3 - Formula.O2_ActionTime)"));

                    lstReviewFormulas.Add(new HPHVFormula("The shortest opening time will be used as the time needed to open the switch for the second time"));
                    lstReviewFormulas.Add(new HPHVFormula("O2_OpeningTime", "@MinNum(Formula.O2_OpeningTime1; Formula.O2_OpeningTime2; Formula.O2_OpeningTime3 )"));

                    lstReviewFormulas.Add(new HPHVFormula("Time location of the second opening phase"));
                    lstReviewFormulas.Add(new HPHVFormula("O2_CSTime", "@MinNum(Formula.O2_CSTime1; Formula.O2_CSTime2; Formula.O2_CSTime3 )"));
                }
                lstReviewFormulas.Add(new HPHVFormula("#endregion"));
            }

            lstReviewFormulas.Add(new HPHVFormula(""));
            if (SwitchingSequence == HPHV_SwitchingSequence.OCO)
            {
                lstReviewFormulas.Add(new HPHVFormula("#region Calculate the Opening time, this is either the first opening time or if there is a second opening time it is the average of the first and second opening time"));
                // O2_OpeningTime is the IIF condition. When it is set, the two openings are
                // averaged, for example (0.032 + 0.034)/2 = 0.033; otherwise O1_OpeningTime alone
                // is used.
                lstReviewFormulas.Add(new HPHVFormula("OpeningTime", "@IIF(Formula.O2_OpeningTime; (Formula.O1_OpeningTime + Formula.O2_OpeningTime)/2; Formula.O1_OpeningTime)"));
            }
            else
            {
                lstReviewFormulas.Add(new HPHVFormula("#region The Opening time is set to the FirstOpeneingTime"));
                lstReviewFormulas.Add(new HPHVFormula("OpeningTime", "Formula.O1_OpeningTime"));
            }
            // ClosingTime is emitted the same way for both sequences, since each has a single
            // close operation.
            lstReviewFormulas.Add(new HPHVFormula("ClosingTime", "Formula.C_ClosingTime"));
            lstReviewFormulas.Add(new HPHVFormula("#endregion"));

            //=================================================================================
            //Travel
            if (commonSetup.UseTravelSignal)
            {
                lstReviewFormulas.Add(new HPHVFormula(""));
                // This outer travel region encloses four inner regions and is closed by the
                // #endregion after the overlap block. Its rows read O1_CSTime, C_CCTime and
                // O2_CSTime, so the section has to stay after the contact-time regions.
                lstReviewFormulas.Add(new HPHVFormula("#region Travel The travel values can later be used during full load measurements to determine the exact open and close moments"));

                lstReviewFormulas.Add(new HPHVFormula("#region Get the travel level in m or mm when the contact opens or closes"));
                // STLValue reads the travel signal at each contact moment, and the O2 row appears
                // only for OCO, matching the O2 names defined earlier.
                lstReviewFormulas.Add(new HPHVFormula("O1_CS_TravelLevel", "@STLValue( Formula.Travel; Formula.O1_CSTime )"));
                lstReviewFormulas.Add(new HPHVFormula("C_CC_TravelLevel", "@STLValue( Formula.Travel; Formula.C_CCTime )"));
                if (SwitchingSequence == HPHV_SwitchingSequence.OCO)
                {
                    lstReviewFormulas.Add(new HPHVFormula("O2_CS_TravelLevel", "@STLValue( Formula.Travel; Formula.O2_CSTime )"));
                }
                lstReviewFormulas.Add(new HPHVFormula("#endregion"));

                lstReviewFormulas.Add(new HPHVFormula(""));
                lstReviewFormulas.Add(new HPHVFormula("#region Get the contact speed at the open and close sequences"));
                // STLContactSpeed takes the travel signal and one contact moment per operation,
                // again adding the O2 row only for OCO.
                lstReviewFormulas.Add(new HPHVFormula("O1_Speed", "@STLContactSpeed( Formula.Travel; Formula.O1_CSTime)"));
                lstReviewFormulas.Add(new HPHVFormula("C_Speed", "@STLContactSpeed( Formula.Travel; Formula.C_CCTime)"));
                if (SwitchingSequence == HPHV_SwitchingSequence.OCO)
                {
                    lstReviewFormulas.Add(new HPHVFormula("O2_Speed", "@STLContactSpeed( Formula.Travel; Formula.O2_CSTime)"));
                }
                lstReviewFormulas.Add(new HPHVFormula("#endregion"));

                lstReviewFormulas.Add(new HPHVFormula(""));
                lstReviewFormulas.Add(new HPHVFormula("#region Get the travel per switching action, this is the complete distance from opening to closing or visa versa"));
                // Travel_End_Time is the last time point of the travel signal and is used as the
                // upper limit for the computed end times below.
                lstReviewFormulas.Add(new HPHVFormula("Travel_End_Time", "@XLast(Formula.Travel)"));  // End time of the signal
                // The travel window is four times the first opening time: with an O1_CSTime of
                // 0.052 and an O1_ActionTime of 0.020 it is 4 * 0.032 = 0.128, and the same width
                // is reused for the close and second-open travel.
                lstReviewFormulas.Add(new HPHVFormula("Travel_Time_interval", "4 * (Formula.O1_CSTime - Formula.O1_ActionTime)"));    // A time value which is greater than the open action time 

                // The travel for an operation is the absolute difference between the travel value
                // at its action time and at the action time plus the window, so the direction of
                // motion does not change the sign.
                lstReviewFormulas.Add(new HPHVFormula("O1_Travel", "@Abs(@Value(Formula.Travel; Formula.O1_ActionTime) - @Value(Formula.Travel;  Formula.O1_ActionTime + Formula.Travel_Time_interval) )"));
                lstReviewFormulas.Add(new HPHVFormula("The calculated end time might be later then the end of the current signal, this will be checked"));
                lstReviewFormulas.Add(new HPHVFormula("C_Travel_Time_End1", "Formula.C_ActionTime  + Formula.Travel_Time_interval"));
                // Example: a C_ActionTime of 0.300 plus a window of 0.128 gives 0.428. If the
                // signal ends at 0.400, GreaterThan is true and IIF uses 0.400 as the end;
                // otherwise it uses 0.428.
                lstReviewFormulas.Add(new HPHVFormula("C_Travel_Time_End1_GT_End", "@GreaterThan(Formula.C_Travel_Time_End1;  Formula.Travel_End_Time)\t"));   // Check if we went too far
                lstReviewFormulas.Add(new HPHVFormula("C_Travel_Time_End", "@IIF(Formula.C_Travel_Time_End1_GT_End; Formula.Travel_End_Time; Formula.C_Travel_Time_End1)"));
                lstReviewFormulas.Add(new HPHVFormula("C_Travel", "@Abs(@Value(Formula.Travel; Formula.C_ActionTime ) - @Value(Formula.Travel;  Formula.C_Travel_Time_End) )"));
                if (SwitchingSequence == HPHV_SwitchingSequence.OCO)
                {
                    lstReviewFormulas.Add(new HPHVFormula("The calculated end time might be later then the end of the current signal, this will be checked"));
                    // The second opening repeats the same limit against Travel_End_Time before
                    // reading the travel at its end point.
                    lstReviewFormulas.Add(new HPHVFormula("O2_Travel_Time_End1", "Formula.O2_ActionTime + Formula.Travel_Time_interval"));
                    lstReviewFormulas.Add(new HPHVFormula("O2_Travel_Time_End1_GT_End", "@GreaterThan(Formula.O2_Travel_Time_End1;  Formula.Travel_End_Time)"));   // Check if we went too far
                    lstReviewFormulas.Add(new HPHVFormula("O2_Travel_Time_End", "@IIF(Formula.O2_Travel_Time_End1_GT_End; Formula.Travel_End_Time; Formula.O2_Travel_Time_End1)\t"));
                    lstReviewFormulas.Add(new HPHVFormula("O2_Travel", "@Abs(@Value(Formula.Travel; Formula.O2_ActionTime) - @Value(Formula.Travel;  Formula.O2_Travel_Time_End))"));
                }
                lstReviewFormulas.Add(new HPHVFormula("#endregion"));

                lstReviewFormulas.Add(new HPHVFormula(""));
                lstReviewFormulas.Add(new HPHVFormula("#region Overlap is the movement of the travel from action time to contact seperation or contact touch"));
                // The overlap for an opening is the absolute travel moved between the action time
                // and contact separation.
                lstReviewFormulas.Add(new HPHVFormula("O1_Overlap", "@Abs( @Value(Formula.Travel; Formula.O1_ActionTime) - @Value(Formula.Travel; Formula.O1_CSTime) )"));
                // For the close, the first reading is taken at C_ActionTime plus the window,
                // without the end-of-signal limit, and the overlap is measured from that point to
                // contact touch.
                lstReviewFormulas.Add(new HPHVFormula("C_Overlap", "@Abs( @Value(Formula.Travel; Formula.C_ActionTime  + Formula.Travel_Time_interval )  - @Value(Formula.Travel; Formula.C_CCTime ) )"));
                if (SwitchingSequence == HPHV_SwitchingSequence.OCO)
                {
                    lstReviewFormulas.Add(new HPHVFormula("O2_Overlap", "@Abs( @Value(Formula.Travel; Formula.O2_ActionTime) - @Value(Formula.Travel; Formula.O2_CSTime) )"));
                }
                lstReviewFormulas.Add(new HPHVFormula("#endregion"));

                lstReviewFormulas.Add(new HPHVFormula("#endregion"));
            }

            //=================================================================================
            lstReviewFormulas.Add(new HPHVFormula(""));
            lstReviewFormulas.Add(new HPHVFormula("#region Calculate the time between the \"O\"and \"CO\" sequence"));
            // TSequence spans from the first contact separation to contact closure, for example
            // 0.340 - 0.052 = 0.288, and is emitted for both sequences.
            lstReviewFormulas.Add(new HPHVFormula("TSequence", "Formula.C_CCTime - Formula.O1_CSTime"));
            lstReviewFormulas.Add(new HPHVFormula("#endregion"));

            lstReviewFormulas.Add(new HPHVFormula(""));
            lstReviewFormulas.Add(new HPHVFormula("#region Determine type of measurement"));
            if (SwitchingSequence == HPHV_SwitchingSequence.OCO)
            {
                // For OCO a set O2_CSTime gives "OCO", otherwise a set C_CCTime gives "OC",
                // otherwise "O". TestTypeOorOC holds the inner step of that nested IIF.
                lstReviewFormulas.Add(new HPHVFormula("TestTypeOorOC", "@IIF(Formula.C_CCTime; \"OC\"; \"O\")"));
                lstReviewFormulas.Add(new HPHVFormula("TestType", "@IIF(Formula.O2_CSTime; \"OCO\";  Formula.TestTypeOorOC)"));
            }
            else
            {
                // For the OC sequence only C_CCTime decides between "OC" and "O".
                lstReviewFormulas.Add(new HPHVFormula("TestType", "@IIF(Formula.C_CCTime; \"OC\"; \"O\")"));
            }

            lstReviewFormulas.Add(new HPHVFormula("#endregion"));
        }
        #endregion

        // ReSharper disable once InconsistentNaming
        #region Private fields
        private string _Ucs1 = string.Empty;
        /// <summary>
        /// The signal-name fields start as empty strings rather than null, so the ?? fallbacks in
        /// CreateFormulaBlocks only matter after a setter assigns null.
        /// </summary>
        private string _Ucs2 = string.Empty;
        private string _Ucs3 = string.Empty;
        private string _ItrOpen = string.Empty;
        private string _ItrClose = string.Empty;
        private string _Travel = string.Empty;
        /// <summary>
        /// ExtraDelay starts at 0.0001, which is the value handed to GetElement in LoadFromXml when
        /// nothing has been loaded before.
        /// </summary>
        private double _ExtraDelay = 0.0001;
        #endregion
    }
}
