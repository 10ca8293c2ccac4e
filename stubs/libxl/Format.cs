// Stand-in for libxl's Format (a cell format): an NPOI cell style.
using NPOI.SS.UserModel;

namespace libxl
{
    public class Format
    {
        internal readonly ICellStyle Style;

        internal Format(ICellStyle style)
        {
            Style = style;
        }

        public void setNumFormat(NumFormat numFormat)
        {
            Style.DataFormat = (short)numFormat;
        }
    }
}
