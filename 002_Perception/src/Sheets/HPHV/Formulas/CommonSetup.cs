/*
 * Holds the settings shared by an HPHV setup: mains frequency, phase mode, travel-signal options,
 * measurement type and four generation flags. It persists them under an "HPHVCommonSetup" XML
 * node. LoadFromXml and SaveToXml are its only logic, and they read and write the same nine
 * element names. A fresh instance has these values before any load: 50 for frequency, true for the
 * travel-signal and generation flags, false for single phase, and the zero value of
 * HPHV_MeasurementType.
 */
using System;
using System.Windows;
using System.Xml;

using Perception.Win32;
using Perception.XmlTools;

namespace Perception.Sheets.HPHV.Formulas
{
    internal class CommonSetup
    {
        #region Fields and Properties

        private int _frequency = 50;
        private bool _bUseTravelSignal = true;
        private bool _bUseOpenCloseControllingTravelSignal = true;

        /// <summary>
        /// Starts at the enum's zero value until it is set or loaded. It is exposed as TestType but
        /// stored in XML under "MeasurementType".
        /// </summary>
        private HPHV_MeasurementType _MeasurementType;
        private bool _bSinglePhase;


        internal HPHV_MeasurementType TestType
        {
            get { return _MeasurementType; }
            set { _MeasurementType = value; }
        }

        public int Frequency
        {
            get { return _frequency; }
            set { _frequency = value; }
        }

        public bool UseTravelSignal
        {
            get { return _bUseTravelSignal; }
            set { _bUseTravelSignal = value; }
        }
        public bool UseOpenCloseControllingTravelSignal
        {
            get { return _bUseOpenCloseControllingTravelSignal; }
            set { _bUseOpenCloseControllingTravelSignal = value; }
        }

        public bool SinglePhase
        {
            get { return _bSinglePhase; }
            set { _bSinglePhase = value; }
        }

        private bool _GenerateFormulas = true;
        public bool GenerateFormulas
        {
            get { return _GenerateFormulas; }
            set { _GenerateFormulas = value; }
        }

        private bool _ModifyDisplay = true;
        public bool ModifyDisplay
        {
            get { return _ModifyDisplay; }
            set { _ModifyDisplay = value; }
        }

        /// <summary>
        /// UserKeyContainer.SetSetup reads this flag through HPHVSetup.CommonSetup to decide
        /// whether default user keys are loaded.
        /// </summary>
        private bool _GenerateUserKeys = true;
        public bool GenerateUserKeys
        {
            get { return _GenerateUserKeys; }
            set { _GenerateUserKeys = value; }
        }

        private bool _GenerateUserTable = true;
        public bool GenerateUserTable
        {
            get { return _GenerateUserTable; }
            set { _GenerateUserTable = value; }
        }
        #endregion Fields and Properties

        #region XML Save/Load

        /// <summary>
        /// Reads the settings from the "HPHVCommonSetup" child of xmlParentNode. When that child is
        /// absent it returns false and leaves every property unchanged. Each read passes the
        /// property's current value as the third argument, so a fresh instance offers its
        /// initializer values there.
        /// </summary>
        internal bool LoadFromXml(XmlNode xmlParentNode)
        {
            try
            {
                XmlNode SetupNode = XmlHelper.GetNode(xmlParentNode, "HPHVCommonSetup");
                if (SetupNode == null)
                    return false;

                Frequency = XmlHelper.GetElement(SetupNode, "Frequency", Frequency);
                SinglePhase = XmlHelper.GetElement(SetupNode, "SinglePhase", SinglePhase);
                UseTravelSignal = XmlHelper.GetElement(SetupNode, "UseTravelSignal", UseTravelSignal);
                UseOpenCloseControllingTravelSignal = XmlHelper.GetElement(SetupNode, "UseOpenCloseControllingTravelSignal", UseOpenCloseControllingTravelSignal);

                // The measurement type is read as an int, with the current enum value as the
                // argument, and then cast back to HPHV_MeasurementType.
                int index = XmlHelper.GetElement(SetupNode, "MeasurementType", (int)TestType);
                TestType = (HPHV_MeasurementType)index;

                GenerateFormulas = XmlHelper.GetElement(SetupNode, "GenerateFormulas", GenerateFormulas);
                ModifyDisplay = XmlHelper.GetElement(SetupNode, "ModifyDisplay", ModifyDisplay);
                GenerateUserKeys = XmlHelper.GetElement(SetupNode, "GenerateUserKeys", GenerateUserKeys);
                GenerateUserTable = XmlHelper.GetElement(SetupNode, "GenerateUserTable", GenerateUserTable);
            }
            catch (Exception e)
            {
                // Properties assigned before the exception keep their new values. The failure is
                // reported through the assert helper and false is returned.
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Creates an "HPHVCommonSetup" node under xmlParent and writes one element per setting.
        /// The element names match those LoadFromXml reads, so the two methods must change
        /// together.
        /// </summary>
        internal bool SaveToXml(XmlDocument xmlDoc, XmlNode xmlParent)
        {
            try
            {
                XmlNode SetupNode = XmlHelper.CreateNode(xmlDoc, xmlParent, "HPHVCommonSetup");
                if (SetupNode == null)
                    return false;

                XmlHelper.CreateAndFillElement(xmlDoc, SetupNode, "Frequency", (double)Frequency);
                XmlHelper.CreateAndFillElement(xmlDoc, SetupNode, "SinglePhase", SinglePhase);
                XmlHelper.CreateAndFillElement(xmlDoc, SetupNode, "UseTravelSignal", UseTravelSignal);
                XmlHelper.CreateAndFillElement(xmlDoc, SetupNode, "UseOpenCloseControllingTravelSignal", UseOpenCloseControllingTravelSignal);
                // TestType is written as its underlying number rather than its name.
                XmlHelper.CreateAndFillElement(xmlDoc, SetupNode, "MeasurementType", (double)TestType);

                XmlHelper.CreateAndFillElement(xmlDoc, SetupNode, "GenerateFormulas", GenerateFormulas);
                XmlHelper.CreateAndFillElement(xmlDoc, SetupNode, "ModifyDisplay", ModifyDisplay);
                XmlHelper.CreateAndFillElement(xmlDoc, SetupNode, "GenerateUserKeys", GenerateUserKeys);
                XmlHelper.CreateAndFillElement(xmlDoc, SetupNode, "GenerateUserTable", GenerateUserTable);
            }
            catch (Exception e)
            {
                // Elements written before the exception stay in the document. The failure is
                // reported and false is returned.
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
                return false;
            }
            return true;
        }
        #endregion Loacal XML Save/Load
    }
}
