/*
 * Walks several enumerable sources in sequence as if they were one: every item of the first
 * source, then every item of the second, and so on. The constructors and Add fill a list of
 * sources. Each call to GetEnumerator snapshots that list by asking every source for its own
 * enumerator up front. The nested enumerator keeps an index into that snapshot and moves on to the
 * next source only when the current one is exhausted.
 */
namespace ObdaRa.Shared.Tools.Collections
{
	using System;
	using System.Collections;

	/// <summary>
	/// Provides the ability to concatenate enumerable objects.
	/// </summary>
	/// <remarks>    
	/// The ConcatEnumerable class provides a method to concatenate two enumerable objects.
	/// </remarks>
	/// <example> 
	/// <code>
	/// using ObdaRa.Shared.Tools.Collections;
	/// .
	/// .
	/// .
	/// // Fill two arrays with a sequence of numbers.
	/// int[] array1 = new int [] { 0, 1, 2, 3 };
	/// int[] array2 = new int [] { 4, 5, 6, 7 };
	/// 
	/// // An ArrayList object is an enumerable object.
	/// ArrayList arrayList = new ArrayList();
	/// arrayList.Add( 8 );
	/// arrayList.Add( 9 );
	/// 
	/// // Concatenate array1, array2, and arrayList.
	/// ConcatEnumerable concater = new ConcatEnumerable( array1, array2 );
	/// concater.Add( arrayList ); // Add another enumerable object.
	/// 
	/// // Enumerate the concatenated enumerable object.
	/// foreach( int n in concater )
	/// {
	///		Console.Out.WriteLine( n );
	/// }
	/// </code>
	/// </example>
	internal class ConcatEnumerable: IEnumerable
	{
		/// <summary>
		/// Sources in the order their items will be produced; entries are cast back to IEnumerable
		/// when enumerated, so each must be a non-null IEnumerable.
		/// </summary>
		private ArrayList enumList;
		
		/// <summary>
		/// Creates an empty instance of the ConcatEnumerable class.
		/// </summary>
		public ConcatEnumerable()
		{
			this.enumList = new ArrayList();
		}

		/// <summary>
		/// Creates an instance of the ConcatEnumerable class.
		/// </summary>
		/// <param name="enums">
		/// The <see cref="IEnumerable"/> objects to concatenate.
		/// </param>
		/// <remarks>
		/// This method adds a set of <see cref="IEnumerable"/> objects to be concatenated.
		/// </remarks>
		public ConcatEnumerable( params IEnumerable[] enums )
		{
			this.enumList = new ArrayList( enums );
		}

		/// <summary>
		/// Adds an <see cref="IEnumerable"/> object to be concatenated.
		/// </summary>
		/// <param name="enumerable">
		/// The <see cref="IEnumerable"/> object to concatenate.
		/// </param>
		public void Add( IEnumerable enumerable )
		{
			// A source added after GetEnumerator was called is not seen by that enumerator,
			// because the enumerator built its own copy of the source list when it was created.
			this.enumList.Add( enumerable );
		}
		
		#region IEnumerable Members

		/// <summary>
		/// Returns an enumerator (<see cref="IEnumerator"/>) that iterates through the collection 
		/// of concatenated <see cref="IEnumerable"/> objects.
		/// </summary>
		/// <returns>
		/// An <see cref="IEnumerator"/> that can be used to iterate through the collection of
		/// concatenated <see cref="IEnumerable"/> objects.
		/// </returns>
		public IEnumerator GetEnumerator()
		{
			return new ConcatEnumerator( this.enumList );
		}

		#endregion

		/// <summary>
		/// Enumerates the elements of the ConcatEnumerable object.
		/// </summary>
		private class ConcatEnumerator: IEnumerator
		{
			/// <summary>
			/// Index of the source being read: -1 until the first MoveNext, and equal to the number
			/// of sources once every source is exhausted.
			/// </summary>
			private int currentEnumerator;
			private IEnumerator[] enumerators;
			
			/// <summary>
			/// Initializes a new instance of the ConcatEnumerator class to enumerate a
			/// concatenated list of enumerable objects.
			/// </summary>
			/// <param name="enumList"></param>
			public ConcatEnumerator( ArrayList enumList )
			{
				this.currentEnumerator = -1;
				int listSize = enumList.Count;
				this.enumerators = new IEnumerator[listSize];
				for( int count=0; count<listSize; count++ )
				{
					IEnumerable enumerable = (IEnumerable) enumList[count];
					// Sub-enumerators are created eagerly, one per source, before any item is
					// read.
					this.enumerators[count] = enumerable.GetEnumerator();
				}
			}
			
			#region IEnumerator Members
			/// <summary>
			/// Resets the enumerator.
			/// </summary>
			/// <remarks>
			/// Each sub-enumerator is reset.
			/// </remarks>
			public void Reset()
			{
				this.currentEnumerator = -1;
				foreach( IEnumerator enumerator in this.enumerators )
				{
					enumerator.Reset();
				}
			}

			/// <summary>
			/// Gets the current element in the enumerable concatenation.
			/// </summary>
			public object Current
			{
				get
				{
					// Valid only after MoveNext has returned true; it reads the current item of
					// the source at the current index.
					return this.enumerators[this.currentEnumerator].Current;
				}
			}

			/// <summary>
			/// Move to the next enumeration in the enumeration concatenation.
			/// </summary>
			/// <returns>
			/// <b>true</b> if successful; <b>false</b> if there are no more
			/// enumerations available.
			/// </returns>
			public bool MoveNext()
			{
				// Moving from -1 to 0 starts on the first source; afterwards the index stays on
				// the source that gave the last item, so the next call continues that source.
				if( this.currentEnumerator < 0 )
				{
					this.currentEnumerator = 0;
				}
				
				// An exhausted source advances the index and the loop tries the next one, so empty
				// sources are skipped. Example: with sources {0,1}, {} and {2}, calls yield 0 and
				// 1 from index 0; the next call fails at index 0 and index 1, then yields 2 from
				// index 2. The call after that fails there, leaves the index at 3 and returns
				// false.
				for( ; this.currentEnumerator<this.enumerators.Length; this.currentEnumerator++ )
				{
					if( this.enumerators[this.currentEnumerator].MoveNext() )
						return true;
				}
				
				return false;
			}

			#endregion
		}
	}
}
