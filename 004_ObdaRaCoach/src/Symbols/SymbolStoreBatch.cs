/*
 * Ties a symbol store to a using block, so disposing the batch closes the store.
 */
using System;

namespace ObdaRa.Coach.Symbols
{
	#region SymbolStoreBatch
	public class SymbolStoreBatch : IDisposable
	{
		#region Variables
		SymbolStore symbolStore;
		#endregion

		#region Construction
		public SymbolStoreBatch(SymbolStore store)
		{
			symbolStore = store;
		}
		#endregion

		#region Implementation of IDisposable
		/// <summary>
		/// Closes the store once; later calls do nothing.
		/// </summary>
		public void Dispose()
		{
			if (symbolStore != null)
			{
				symbolStore.Close();
				symbolStore = null;
			}
		}
		#endregion
	}
	#endregion
}
