/*
 * Default XML hooks for setup parts; they store nothing and always report success, so overrides
 * may call them unconditionally.
 */
using System.Xml;
using Perception.Win32;

namespace Perception.Sheets.HPHV.Formulas
{
    internal class HPHVSetupBase
    {
        internal virtual bool LoadFromXml(XmlNode xmlParentNode)
        {
            return true;
        }
        internal virtual bool SaveToXml(XmlDocument xmlDoc, XmlNode xmlParent)
        {
            return true;
        }
    }
}
