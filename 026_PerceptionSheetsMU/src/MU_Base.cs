/*
 * Keeps an absolute and a relative uncertainty behind read-only properties; the protected fields
 * are the only way to set them, which a derived class has to do.
 */
namespace Perception.Sheets.MU
{
    public class MU_Base
    {
        #region private
        protected double _uncertainty;
        protected double _uncertaintyRel;
        #endregion
        #region Props.
        public double Uncertainty
        {
            get { return _uncertainty; }
        }
        public double UncertaintyRel
        {
            get { return _uncertaintyRel; }
        }
        #endregion

        public MU_Base()
        {

        }
    }
}
