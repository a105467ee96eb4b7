/*
 * Wraps a non-generic sequence so that each item read from it first passes through an adapter
 * delegate. The source is never changed. Each pass asks the source for a new enumerator, and
 * moving and resetting are passed straight through, so the adapted sequence keeps the source's
 * length and order.
 */
using System.Collections;

namespace ObdaRa.Shared.Tools.Collections
{
	/// <summary>
	/// Adapts an IEnumerable using a custom adapter.
	/// </summary>
	internal class AdaptedEnumerable : IEnumerable
	{
		#region Variables
		private IEnumerable enumerable;
		private EnumerationAdapter adapter;
		#endregion

		#region Construction
		public AdaptedEnumerable(IEnumerable enumerable, EnumerationAdapter adapter)
		{
			this.enumerable = enumerable;
			this.adapter = adapter;
		}
		#endregion

		#region Public Methods
		public IEnumerator GetEnumerator()
		{
			return new AdaptedEnumerator(enumerable.GetEnumerator(), adapter);
		}
		#endregion

		private class AdaptedEnumerator : IEnumerator
		{
			#region Variables
			private IEnumerator enumerator;
			private EnumerationAdapter adapter;
			#endregion

			#region Construction
			public AdaptedEnumerator(IEnumerator enumerator, EnumerationAdapter adapter)
			{
				this.enumerator = enumerator;
				this.adapter = adapter;
			}
			#endregion

			#region IEnumerator Members
			public void Reset()
			{
				enumerator.Reset();
			}

			public object Current
			{
				// The adapter runs on every read of Current, so reading it twice calls the adapter
				// twice.
				get { return adapter(enumerator.Current); }
			}

			public bool MoveNext()
			{
				return enumerator.MoveNext();
			}
			#endregion
		}
	}
}
