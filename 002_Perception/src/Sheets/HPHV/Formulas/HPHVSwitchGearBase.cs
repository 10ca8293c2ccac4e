/*
 * Keeps the settings shared by switchgear tests, such as start time, measurement type, which open
 * and close signals to use, the switching sequence and how timing is controlled, and stores them
 * in an "HPHVSwitchGearBase" XML element. Loading reads each element with the current property
 * value passed as the default, so the initial values here are what an absent element leaves in
 * place. Enum values travel through the XML as numbers and are cast back on load.
 */
using System;
using System.Xml;
using Perception.Core.Math;
using Perception.ILO.Engine;
using Perception.Win32;
using Perception.XmlTools;

namespace Perception.Sheets.HPHV.Formulas
{
    internal class HPHVSwitchGearBase : HPHVSetupBase
    {
        #region Properties

        private double _startTime;
        public  double StartTime
        {
            get { return _startTime; }
            set { _startTime = value; }
        }

        private HPHV_MeasurementType _MeasurementType;
        public  HPHV_MeasurementType MeasurementType
        {
            get { return _MeasurementType; }
            set { _MeasurementType = value; }
        }

        /// <summary>
        /// Both signals are used unless the stored setup turns them off.
        /// </summary>
        private bool _bUseOpenSignal = true;
        public bool UseOpenSignal
        {
            get { return _bUseOpenSignal; }
            set { _bUseOpenSignal = value; }
        }

        private bool _bUseCloseSignal = true;
        public bool UseCloseSignal
        {
            get { return _bUseCloseSignal; }
            set { _bUseCloseSignal = value; }
        }

        private HPHV_SwitchingSequence _switchingSequence;
        public HPHV_SwitchingSequence SwitchingSequence
        {
            get { return _switchingSequence; }
            set { _switchingSequence = value; }
        }

        /// <summary>
        /// OpenCloseSignals is the starting method, while the other enum fields start at their zero
        /// value.
        /// </summary>
        private HPHV_TimeControlMethod _timeControlMethod = HPHV_TimeControlMethod.OpenCloseSignals;
        public HPHV_TimeControlMethod TimeControlMethod
        {
            get { return _timeControlMethod; }
            set { _timeControlMethod = value; }
        }
        #endregion//Properties


        #region Methods

        /// <summary>
        /// Returns false without touching any property when the child element is missing; an
        /// exception is reported through PERC_ASSERT_FAILURE_EXCEPTION and also gives false, but
        /// properties read before it keep their new values.
        /// </summary>
        internal override bool LoadFromXml(XmlNode xmlParentNode)
        {
            try
            {
                XmlNode childNode = XmlHelper.GetNode(xmlParentNode, "HPHVSwitchGearBase");
                if (childNode == null)
                    return false;
                if (!base.LoadFromXml(childNode))
                    return false;

                StartTime = XmlHelper.GetElement(childNode, "StartTime", StartTime);
                int ihphvTestLevel = XmlHelper.GetElement(childNode, "MeasurementType", (int)MeasurementType);
                // A cast from int to an enum accepts any number, so a stored value outside the
                // defined members is kept as it is rather than rejected.
                MeasurementType = (HPHV_MeasurementType)ihphvTestLevel;
                UseOpenSignal = XmlHelper.GetElement(childNode, "UseOpenSignal", UseOpenSignal);
                UseCloseSignal = XmlHelper.GetElement(childNode, "UseCloseSignal", UseCloseSignal);
                int iswitchSequence = XmlHelper.GetElement(childNode, "SwitchingSequence", (int)SwitchingSequence);
                SwitchingSequence =  (HPHV_SwitchingSequence)iswitchSequence;
                int itimecontrolMethod = XmlHelper.GetElement(childNode, "TimeControlMethod", (int)TimeControlMethod);
                TimeControlMethod = (HPHV_TimeControlMethod)itimecontrolMethod;
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The child element is created before the try, so only the element writes are guarded; a
        /// failure there gives false after part of the element has already been written.
        /// </summary>
        internal override bool SaveToXml(XmlDocument xmlDoc, XmlNode xmlParent)
        {
            XmlNode childNode = XmlHelper.CreateNode(xmlDoc, xmlParent, "HPHVSwitchGearBase");
            if (childNode == null)
                return false;
            if (!base.SaveToXml(xmlDoc, childNode))
                return false;

            try
            {
                XmlHelper.CreateAndFillElement(xmlDoc, childNode, "StartTime", StartTime);
                XmlHelper.CreateAndFillElement(xmlDoc, childNode, "MeasurementType", (double)MeasurementType);
                XmlHelper.CreateAndFillElement(xmlDoc, childNode, "UseOpenSignal", UseOpenSignal);
                XmlHelper.CreateAndFillElement(xmlDoc, childNode, "UseCloseSignal", UseCloseSignal);
                XmlHelper.CreateAndFillElement(xmlDoc, childNode, "SwitchingSequence", (int)SwitchingSequence);
                XmlHelper.CreateAndFillElement(xmlDoc, childNode, "TimeControlMethod", (int)TimeControlMethod);
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                return false;
            }

            return true;
        }

        #endregion
    }
}
