/*
 * Folds several recording-info XML strings into one document. The first Append loads its string as
 * the base, and each later call merges another document into that base. The earliest recording
 * time seen is kept. Mainframe entries are appended and every storage name is renumbered. Groups
 * are matched by name, so recorders either join an existing group or the whole group is copied.
 * ToString returns the merged XML, or an empty string before any Append.
 */
using System;
using System.Xml;

namespace Perception.PNRF.Merge
{
    internal class RecordingInfoMerger
    {
        XmlDocument _doc = null;
        /// <summary>
        /// Starts Empty, is set from the first document and is lowered whenever a later document
        /// carries an earlier time.
        /// </summary>
        RecordingTime _time = RecordingTime.Empty;

        public RecordingInfoMerger() { }

        internal void Append(string recordingInfo)
        {
            if (_doc == null)
            {
                // Whitespace is preserved so the merged output keeps the source formatting.
                _doc = new XmlDocument() { PreserveWhitespace = true };
                _doc.LoadXml(recordingInfo);
                _time = GetTime(_doc);
            }
            else
            {
                var doc1 = new XmlDocument() { PreserveWhitespace = true };
                doc1.LoadXml(recordingInfo);

                var time = GetTime(doc1);
                if (time.CompareTo(_time) < 0)
                {
                    _time = time;
                    SetTime(_doc, _time);
                }

                var newMainframes = doc1.SelectNodes("//" + PNRFMerge.PNRFTags.Mainframe);
                _doc.MergeNodes(PNRFMerge.PNRFTags.Mainframes, newMainframes);

                var names = _doc.SelectNodes("//" + PNRFMerge.PNRFTags.Storage);
                // Renumbers every Storage element in document order after the append. For example,
                // two existing mainframes plus one new one become "Mainframe 1" through "Mainframe
                // 3", whatever names the sources used.
                for (int i = 0; i < names.Count; i++) { names[i].InnerText = $"Mainframe {i + 1}"; }

                var newGroups = doc1.SelectNodes("//" + PNRFMerge.PNRFTags.Group);
                var currentGroups = _doc.SelectNodes("//" + PNRFMerge.PNRFTags.Group);
                var currentGroupsNode = _doc.SelectSingleNode("//" + PNRFMerge.PNRFTags.Groups);
                foreach (XmlNode item in newGroups)
                {
                    // An incoming group with no name match is copied whole under the base
                    // document's Groups element.
                    if (!MergeGroup(currentGroups, item))
                    {
                        currentGroupsNode.MergeNode(item);
                    }
                }
            }
        }

        /// <summary>
        /// Compares GroupName text, where a missing name reads as an empty string. Every Recorder
        /// descendant of the incoming group is appended directly under the first matching group.
        /// Returns false when no group matches.
        /// </summary>
        private bool MergeGroup(XmlNodeList currentGroups, XmlNode item)
        {
            var gName = item.GetValue(PNRFMerge.PNRFTags.GroupName);
            foreach (XmlNode group in currentGroups)
            {
                if (group.GetValue(PNRFMerge.PNRFTags.GroupName) == gName)
                {
                    group.MergeNodes(item.SelectNodes(".//" + PNRFMerge.PNRFTags.Recorder));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Searches only the root's direct children and appends a new element at the end when the
        /// name is absent.
        /// </summary>
        private void SetNode(XmlDocument doc, string name, string value)
        {
            var root = doc.DocumentElement;
            var node = root.SelectSingleNode(name);
            if (node == null)
            {
                node = doc.CreateElement(name);
                root.AppendChild(node);
            }
            node.InnerText = value;
        }

        private void SetTime(XmlDocument doc, RecordingTime time)
        {
            // An empty time leaves the document unchanged.
            if (time.IsEmpty) { return; }
            SetNode(doc, PNRFMerge.PNRFTags.Year, XmlConvert.ToString(time.Year));
            SetNode(doc, PNRFMerge.PNRFTags.Day, XmlConvert.ToString(time.Day));
            SetNode(doc, PNRFMerge.PNRFTags.Time, XmlConvert.ToString(time.Time));
        }

        /// <summary>
        /// A missing Year yields Empty; when Year is present, Day and Time are expected to exist
        /// and hold text that XmlConvert can parse.
        /// </summary>
        internal static RecordingTime GetTime(XmlDocument doc)
        {
            var root = doc.DocumentElement;
            var node = root.SelectSingleNode(PNRFMerge.PNRFTags.Year);
            if (node == null) { return RecordingTime.Empty; }

            var year = XmlConvert.ToInt32(node.InnerText);

            node = root.SelectSingleNode(PNRFMerge.PNRFTags.Day);
            var day = XmlConvert.ToInt32(node.InnerText);

            node = root.SelectSingleNode(PNRFMerge.PNRFTags.Time);
            var time = XmlConvert.ToDouble(node.InnerText);
            return new RecordingTime(year, day, time);
        }

        public override string ToString()
        {
            if (_doc == null) { return string.Empty; }
            return _doc.InnerXml;
        }
    }
}
