/*
 * Wraps a single value of any type in a mutable holder, and Id specializes that holder for long
 * values.
 */
namespace Sql2Cs
{
    public class Variant<T>
    {
        private T m_val;

        public Variant(T val)
        {
            m_val = val;
        }

        public T Value
        {
            get { return m_val; }
            set { m_val = value; }
        }
    }

    public class Id : Variant<long>
    {
        public Id(long val): base(val)
        {}
    }
}
