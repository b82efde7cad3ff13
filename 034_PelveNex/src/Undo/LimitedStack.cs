/*
 * A list used as a stack whose top is its last element; with a nonzero limit, Push drops the
 * oldest entries so Count never exceeds the limit, and Pop returns null when empty.
 */
using System.Collections.Generic;

namespace PelveNex.Undo
{
    public class LimitedStack<T> : List<T> where T : class
    {
        private int m_iLimit = 0;

        public LimitedStack(int i_iLimit)
        {
            m_iLimit = i_iLimit;
        }

        public LimitedStack() : this(0) {}

        public void Push(T item)
        {
            if (m_iLimit != 0)
            {
                // With limit 100 and Count 100, this is 1, so index 0 is removed before adding.
                int iCountOverflow = Count + 1 - m_iLimit;
                if (iCountOverflow > 0)
                {
                    RemoveRange(0, iCountOverflow);
                }
            }

            Add(item);
        }

        public T Pop()
        {
            int iCount = Count;
            if (iCount == 0)
            {
                return null;
            }

            T item = this[iCount - 1];
            RemoveAt(iCount - 1);
            return item;
        }
    }
}
