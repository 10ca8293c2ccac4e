using System;
using System.Collections.Generic;
using Perception.Sheets.ProbeStatus.Properties;
using Perception.Sheets.ProbeStatus.Status_Control;
using System.ComponentModel;
using Perception;

namespace Perception.Sheets.ProbeStatus
{
    /// <summary>
    /// Implementation for retrieving sheet information.
    /// </summary>
    public class StatusSheetInfoRetriever : ISheetInfoRetriever
    {
        /// <summary>
        /// Retrieves the sheet information from this sheet.
        /// </summary>
        /// <param name="item">The request information item.</param>
        /// <param name="Information">The sheet information.</param>
        /// <returns>The type of the returned information.</returns>
        public Type GetInformation(InformationItem item, out object Information)
        {
            // The return value is the runtime type of Information, so callers can cast the out
            // value.
            switch (item)
            {
                case InformationItem.SheetDescription:
                    Information = Resources.IDS_SHEET_DESCRIPTION;
                    break;
                // These are the same two options that SecurityCheck accepts, each cast to long.
                case InformationItem.LicenseKeyOption:
                    List<long> L = new List<long>();
                    L.Add(((long)SecurityKeyOption.Pro));
                    L.Add(((long)SecurityKeyOption.MultiProbe));
                    Information = L;
                    break;
                case InformationItem.SheetBaseID:
                    Information = (RestrictionBase)851968; 
                    break;
                // Unknown items get a plain object, so Information is never null and GetType
                // always succeeds.
                default:
                    Information = new object();
                    break;
            }
            return Information.GetType();
        }
    }
}
