/*
 * Gathers the common settings and the three test-specific setups into one object that can be saved
 * as XML, stored in the application settings and restored from them. The constructor builds
 * default parts and then overwrites them from the stored "HPHV_Setup" string when one exists;
 * SaveToSettings writes back the XML made by ToString, so both directions go through the same
 * "HPHVSetup" element. CreateFormulas picks one setup by CommonSetup.TestType and lets it append
 * its formulas to the caller's list, which FormulaHelper.CreateFormulas_HPHV then writes into the
 * formula sheet.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Perception.Win32;
using Perception.XmlTools;

namespace Perception.Sheets.HPHV.Formulas
{
    internal class HPHVSetup
    {
        #region Properties

        private CommonSetup _commonSetup;
        internal CommonSetup CommonSetup
        {
            get { return _commonSetup; }
            set { _commonSetup = value; }
        }

        private HPHVSwitchGearOCO _HPHVSwitchGearOCO;
        internal HPHVSwitchGearOCO HPHVSwitchGearOCO
        {
            get { return _HPHVSwitchGearOCO; }
            set { _HPHVSwitchGearOCO = value; }
        }

        private HPHVSwitchGearNoLoad _HPHVSwitchGearNoLoad;
        internal HPHVSwitchGearNoLoad HPHVSwitchGearNoLoad
        {
            get { return _HPHVSwitchGearNoLoad; }
            set { _HPHVSwitchGearNoLoad = value; }
        }

        private HPHVPowerFactor _HPHVPowerFactor;
        internal HPHVPowerFactor HPHVPowerFactor
        {
            get { return _HPHVPowerFactor; }
            set { _HPHVPowerFactor = value; }
        }

        #endregion//Properties

        #region Constructor

        internal HPHVSetup()
        {
            // The parts are created before loading so LoadFromXml always has objects to fill, and
            // any part missing from the stored XML keeps its defaults.
            _commonSetup = new CommonSetup();
            _HPHVSwitchGearOCO = new HPHVSwitchGearOCO();
            _HPHVSwitchGearNoLoad = new HPHVSwitchGearNoLoad();
            _HPHVPowerFactor = new HPHVPowerFactor();

            //Load the settings loaded in property HPHV_Setup
            string strSetup = Perception.Sheets.HPHV.Formulas.Properties.Settings.Default.HPHV_Setup;
            if (!string.IsNullOrEmpty(strSetup))
            {
                LoadFromXmlString(strSetup);//Because "HPHV_Setup" is only the part "<HPHVSetup></HPHVSetup"
                return;
            }
        }
        #endregion

        /// <summary>
        /// Serializes into a fresh document whose root is the "HPHVSetup" element, so the result
        /// can be fed straight back through LoadFromXmlString.
        /// </summary>
        public override string ToString()
        {
            XmlDocument xmlDoc = new XmlDocument();
            SaveToXml(xmlDoc, xmlDoc);
            return xmlDoc.InnerXml;
        }

        private void LoadFromXmlString(string setupXML)
        {
            XmlDocument xmlSetupDoc = new XmlDocument();
            xmlSetupDoc.LoadXml(setupXML);
            LoadFromXml(xmlSetupDoc);
        }

        internal void SaveToSettings()
        {
            //Save Setup
            Perception.Sheets.HPHV.Formulas.Properties.Settings.Default.HPHV_Setup = ToString();
            //Save Settings
            Perception.Sheets.HPHV.Formulas.Properties.Settings.Default.Save();
        }
        /// <summary>
        /// Only the OCO, NoLoad and SymmetricalPowerFactor types reach a setup;
        /// AsymmetricalPowerFactor and unknown types add nothing, and an exception is shown as a
        /// warning rather than thrown, leaving whatever formulas were already appended. An empty
        /// list makes FormulaHelper.AddFormulas fail with "No generated formulas created".
        /// </summary>
        internal void CreateFormulas(List<HPHVFormula> lstReviewFormulas)
        {
            try
            {
                switch (_commonSetup.TestType)
                {
                    case HPHV_MeasurementType.OCO:
                        _HPHVSwitchGearOCO.CreateFormulas(lstReviewFormulas, _commonSetup);
                        break;
                    case HPHV_MeasurementType.NoLoad:
                        _HPHVSwitchGearNoLoad.CreateFormulas(lstReviewFormulas, _commonSetup);
                        break;
                    case HPHV_MeasurementType.SymmetricalPowerFactor:
                        _HPHVPowerFactor.CreateFormulas(lstReviewFormulas, _commonSetup);
                        break;
                    case HPHV_MeasurementType.AsymmetricalPowerFactor:
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_WARNING(false, ex.Message);
            }
        }

        /// <summary>
        /// Looks for the "HPHVSetup" element directly under the given node, which for a loaded
        /// document is its root; the results of the four part loads are not checked, so only a
        /// missing element or an exception gives false.
        /// </summary>
        internal bool LoadFromXml(XmlNode xmlParent)
        {
            try
            {
                XmlNode childNode = XmlHelper.GetNode(xmlParent, "HPHVSetup");
                if (childNode != null)
                {
                    _commonSetup.LoadFromXml(childNode);
                    _HPHVSwitchGearOCO.LoadFromXml(childNode);
                    _HPHVSwitchGearNoLoad.LoadFromXml(childNode);
                    _HPHVPowerFactor.LoadFromXml(childNode);

                    return true;
                }
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                return false;
            }
            return false;
        }

        internal bool SaveToXml(XmlDocument xmlDoc, XmlNode xmlParent)
        {
            try
            {
                // create main node
                XmlNode childNode = XmlHelper.CreateNode(xmlDoc, xmlParent, "HPHVSetup");
                if (childNode == null)
                    return false;

                _commonSetup.SaveToXml(xmlDoc, childNode);
                _HPHVSwitchGearOCO.SaveToXml(xmlDoc, childNode);
                _HPHVSwitchGearNoLoad.SaveToXml(xmlDoc, childNode);
                _HPHVPowerFactor.SaveToXml(xmlDoc, childNode);
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                return false;
            }
            return true;
        }
    }
}
