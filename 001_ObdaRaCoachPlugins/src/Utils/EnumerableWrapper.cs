/*
 * Presents a sequence of base-type items as a sequence of the derived type D by walking the source
 * enumerator and skipping every element that is not a D. Because of this skipping, the cast in
 * Current does not fail during enumeration. Nothing is copied, since each GetEnumerator wraps a
 * fresh enumerator of the source, so changes to the source show in later passes.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace ObdaRa.Coach.Plugins.Utils
{
    public class EnumerableWrapper<D,B>:IEnumerable<D> where D:B
    {
        public EnumerableWrapper(IEnumerable<B> list)
        {
            m_List = list;
        }

        #region IEnumerableT-Member

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerator<D> GetEnumerator()
        {
            return new EnumeratorWrapper(m_List.GetEnumerator());
        }

        #endregion

        #region EnumeratorWrapper
        private class EnumeratorWrapper : IEnumerator<D>
        {
            public EnumeratorWrapper(IEnumerator<B> list)
            {
                m_List = list;
            }

            #region IDisposable-Member

            /// <summary>
            /// Disposing the wrapper disposes the wrapped source enumerator.
            /// </summary>
            public void Dispose()
            {
                m_List.Dispose();
            }

            #endregion

            #region IEnumerable-Member

            object IEnumerator.Current
            {
                get 
                {
                    return m_List.Current;
                }
            }

            #endregion

            #region IEnumerator-Member

            public D Current
            {
                get { return (D)m_List.Current; }
            }

            public bool MoveNext()
            {
                bool hasNext=m_List.MoveNext();
                // A null element is never a D, so nulls are dropped as well. For example, the
                // source [a D, a plain B, null, a D] yields two items.
                while(hasNext && !(m_List.Current is D)) // skip not-D's
                {
                    hasNext=m_List.MoveNext();
                }
                return hasNext;
            }

            public void Reset()
            {
                m_List.Reset();
            }

            #endregion

            private IEnumerator<B> m_List;
        }
        #endregion

        private IEnumerable<B> m_List;
    }
}
