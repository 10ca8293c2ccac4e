/*
 * Holds one datasheet entry, with its name, info text, date, main category and subcategory, all
 * set once in the constructor and exposed read-only.
 */
namespace Perception.Sheets.MU
{
    public class DocumentInfo
    {
        private string _name = "";
        private string _info = "";
        private string _docDate = "";
        private DocCategory _mainCategory;
        private string _subCategory = "";
        private int _nameWidth = 30;
        private int _infoWidth = 25;
        
        public DocumentInfo(string name, string info, string docDate, DocCategory mainCategory, string subCategory)
        {
            _name = name;
            _info = info;
            _docDate = docDate;
            _mainCategory = mainCategory;
            _subCategory = subCategory;
        }

        public string Name { get { return _name; } }
        public string Info { get { return _info; } }
        public string DocDate { get { return _docDate; } }
        public DocCategory MainCategory { get { return _mainCategory; } }
        public string SubCategory { get { return _subCategory; } }
        
        /// <summary>
        /// Builds a fixed-width line: the name is padded to 30 characters and the info to 25, e.g.
        /// "AB" gets 28 trailing spaces; longer values are not cut and push the date to the right.
        /// </summary>
        public override string ToString()
        {
            return _name.PadRight(_nameWidth) + Info.PadRight(_infoWidth) + _docDate;
        }
    }
}
