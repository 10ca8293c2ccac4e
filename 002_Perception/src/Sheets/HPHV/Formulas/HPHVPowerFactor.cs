/*
 * Stores the power-factor settings under an "HPHVPowerFactor" element, with no fields beyond what
 * HPHVSetupBase handles, and generates no formulas.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Perception.Win32;
using Perception.XmlTools;

namespace Perception.Sheets.HPHV.Formulas
{
    internal class HPHVPowerFactor : HPHVSetupBase
    {
        /// <summary>
        /// Returns false when the parent has no "HPHVPowerFactor" child; HPHVSetup.LoadFromXml
        /// ignores that result, so a missing element simply leaves the defaults.
        /// </summary>
        internal override bool LoadFromXml(XmlNode xmlParentNode)
        {
            try
            {
                XmlNode childNode = XmlHelper.GetNode(xmlParentNode, "HPHVPowerFactor");
                if (childNode == null)
                    return false;
                if (!base.LoadFromXml(childNode))
                    return false;
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                return false;
            }

            return true;
        }

        internal override bool SaveToXml(XmlDocument xmlDoc, XmlNode xmlParent)
        {
            XmlNode childNode = XmlHelper.CreateNode(xmlDoc, xmlParent, "HPHVPowerFactor");
            if (childNode == null)
                return false;
            if (!base.SaveToXml(xmlDoc, childNode))
                return false;

            return true;
        }

        /// <summary>
        /// Adds nothing, so a SymmetricalPowerFactor test leaves the list empty and FormulaHelper
        /// then reports that no formulas were generated.
        /// </summary>
        internal void CreateFormulas(List<HPHVFormula> lstReviewFormulas, CommonSetup commonSetup)
        {

        }
    }
}
