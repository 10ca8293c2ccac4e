/*
 * Pairs each incoming name with an existing formula set. Exact name matches link directly, and the
 * remaining names get the existing sets that no result points at yet, in order. RTFLinkInfo holds
 * each pairing and takes its destination name from the linked formulas' parent.
 */
using System.Collections.Generic;

namespace Perception.RTFormulaDatabase
{
    internal class RTFLinker
    {
        /// <summary>
        /// existingItems must hold at least one item, because index 0 is read unconditionally.
        /// Results are appended to tmpResults, which is not cleared first.
        /// </summary>
        internal static void CreateResultList(List<string> inItems, List<RTFormulasInfo> existingItems, List<RTFLinkInfo> tmpResults)
        {
            for (int i = 0; i < inItems.Count; i++)
            {
                RTFLinkInfo tmpItem = new RTFLinkInfo(inItems[i]);

                int index = FindLinkInfoIndex(inItems[i], existingItems);
                if (index < 0)
                {
                    tmpItem.IsFound = false;
                }
                else
                {
                    tmpItem.IsFound = true;
                    tmpItem.DestinationRtFormulas = existingItems[index].RtFormulas;
                }
                tmpResults.Add(tmpItem);
            }

            // An existing set counts as used when some result's Destination equals its Name.
            // Unfound results have no formulas yet, so their Destination is empty.
            List<RTFormulasInfo> UnFoundList = new List<RTFormulasInfo>();
            for (int i = 0; i < existingItems.Count; i++)
            {
                if (!IsFoundInResults(existingItems[i].Name, tmpResults))
                {
                    UnFoundList.Add(existingItems[i]);
                }
            }

            // Example: inputs A, X, Y, Z and existing A, B, C, with A's Destination equal to A,
            // leave B and C unused. X gets B, Y gets C, and Z reuses C once the list runs out.
            // With nothing unused, every unfound input gets existingItems[0].
            RTFormulasInfo tmpRtfInfo;
            tmpRtfInfo = existingItems[0];
            if (UnFoundList.Count > 0)
            {
                tmpRtfInfo = UnFoundList[0];
                UnFoundList.RemoveAt(0);
            }

            for (int i = 0; i < tmpResults.Count; i++)
            {
                // These results keep IsFound false even after a set is assigned, which separates
                // auto-assigned links from name matches.
                if (!tmpResults[i].IsFound)
                {
                    tmpResults[i].DestinationRtFormulas = tmpRtfInfo.RtFormulas;
                    if (UnFoundList.Count > 0)
                    {
                        tmpRtfInfo = UnFoundList[0];
                        UnFoundList.RemoveAt(0);
                    }
                }
            }
        }

        private static bool IsFoundInResults(string destination, List<RTFLinkInfo> tmpResults)
        {
            for (int i = 0; i < tmpResults.Count; i++)
            {
                if (destination == tmpResults[i].Destination)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first index whose Name equals input exactly and case-sensitively, or -1 if
        /// none does.
        /// </summary>
        private static int FindLinkInfoIndex(string input, List<RTFormulasInfo> itemList)
        {
            for (int i = 0; i < itemList.Count; i++)
            {

                if (input == itemList[i].Name)
                {
                    return i;
                }
            }

            return -1;
        }
    }

    internal class RTFLinkInfo
    {
        private string _original;
        private bool _isFound;
        private RTFormulas _rtFormulas;

        internal string Original
        {
            get { return _original; }
            set { _original = value; }
        }

        internal bool IsFound
        {
            get { return _isFound; }
            set { _isFound = value; }
        }

        /// <summary>
        /// Empty while no formulas are linked, which is the state of every unmatched result before
        /// the assignment pass.
        /// </summary>
        internal string Destination
        {
            get
            {
                if (_rtFormulas != null)
                {
                    return _rtFormulas.Parent.Name;
                }
                return string.Empty;
            }
        }
        internal RTFormulas DestinationRtFormulas
        {
            get {return _rtFormulas;} 
            set { _rtFormulas = value; } 
        }

        internal RTFLinkInfo(string org)
        {
            _original = org;
        }
    }  
}
