/*
 * A plain holder for a key and a value of independent types, both readable and writable through
 * properties.
 */
namespace Perception
{
    internal class GenericPair<T, U>
    {
        private T m_Key;
        private U m_Value;

        public T Key
        {
            get { return m_Key; }
            set { m_Key = value; }
        }

        public U Value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }


        /// <summary>
        /// Only derived classes can construct without arguments; Key and Value then keep their type
        /// defaults.
        /// </summary>
        protected GenericPair()
        {

        }

        public GenericPair(T Key, U Value)
        {
            m_Key = Key;
            m_Value = Value;
        }
    }
}
//EOF
