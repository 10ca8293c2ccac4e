/*
 * Answers sheet information queries: a SheetDescription request yields the resource description
 * text, any other item yields a bare object, and the returned Type is that of the value.
 */
using System;
using Perception.Interfaces;

using Perception.Sheets.MU.Properties;

namespace Perception.Sheets.MU
{
    //Implement sheet retriver Interface
    public class SheetControlInfoRetriever : ISheetInfoRetriever
    {
        public Type GetInformation(InformationItem item, out Object Information)
        {
            if (item == InformationItem.SheetDescription)
            {
                Information = Resources.IDS_SHEET_DESCRIPTION;
            }
            else
            {
                Information = new Object();
            }
            return Information.GetType();
        }
    }
}
