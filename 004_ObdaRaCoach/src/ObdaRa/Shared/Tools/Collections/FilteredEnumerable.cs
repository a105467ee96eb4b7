/*
 * Wraps any non-generic sequence so that enumeration yields only the items the IEnumerationFilter
 * accepts, checked lazily as each item is reached. Every GetEnumerator call pairs a fresh inner
 * enumerator with the same filter. MoveNext advances the inner enumerator until
 * FilterEnumeratedItem returns true or the source ends. Current and Reset pass straight through.
 */
namespace ObdaRa.Shared.Tools.Collections
{
    using System.Collections;

    internal class FilteredEnumerable : IEnumerable
    {
        private IEnumerable enumerable;
        private IEnumerationFilter filter;

        public FilteredEnumerable( IEnumerable enumerable, IEnumerationFilter filter )
        {
            this.enumerable = enumerable;
            this.filter = filter;
        }

        public IEnumerator GetEnumerator()
        {
            return new FilteredEnumerator( this.enumerable.GetEnumerator(), this.filter );
        }

        private class FilteredEnumerator : IEnumerator
        {
            private IEnumerator enumerator;
            private IEnumerationFilter filter;

            public FilteredEnumerator( IEnumerator enumerator, IEnumerationFilter filter )
            {
                this.enumerator = enumerator;
                this.filter = filter;
            }

            public void Reset()
            {
                this.enumerator.Reset();
            }

            public object Current
            {
                get { return this.enumerator.Current; }
            }

            public bool MoveNext()
            {
                // The filter runs once per source item on each pass, so it runs again for every
                // item on a second enumeration.
                while ( this.enumerator.MoveNext() )
                {
                    if ( this.filter.FilterEnumeratedItem( this.Current ) )
                        return true;
                }
                return false;
            }
        }
    }
}
