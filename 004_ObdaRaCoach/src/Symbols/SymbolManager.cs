/*
 * Tracks which symbol collections and symbols are referenced by graphic item rows, and removes
 * collections or references by negating their ids in those rows. All SQL goes through SqlQuery.
 * Collections are loaded once into a shared pool. OpenBatch and CloseBatch keep a nesting count:
 * while it is above zero, every registered store opens a store batch on its first open, and the
 * last CloseBatch disposes them all.
 */
#region Using directives

using System;
using System.Collections;
using System.Text;

using ObdaRa.Shared.DBToolKits;
using ObdaRa.Shared.DBToolKits.OleDb;


#endregion

namespace ObdaRa.Coach.Symbols
{
	internal class SymbolManager
	{
		//***** Singleton Instance

		private static SymbolManager singleInstance;

		/// <summary>
		/// The single instance is created on first access and shared by every caller.
		/// </summary>
		public static SymbolManager Instance
		{
			get 
			{
				if(singleInstance == null)
				{
					singleInstance = new SymbolManager();
				}

				return(singleInstance);
			}
		}

		private SymbolManager()
		{
		}

		//*** "is in use" functionality

		public bool AreSymbolsUsed(int idSymColl, IEnumerable symbolIDs)
		{
			// Non-positive or null input returns false without querying.
			if(idSymColl <= 0 || symbolIDs == null)
			{
				return(false);
			}

			String whereList = BuildIdWhereList(symbolIDs);
			// An empty list means no positive ids were given, so false is returned rather than
			// running an IN () clause.
			if(whereList.Length == 0)
			{
				return(false);
			}

			SqlQuery qry = new SqlQuery();
			String s = String.Format("SELECT id_sym FROM graphitemsymbol WHERE id_symcoll = {0:D} AND id_sym IN ({1})",
				idSymColl, whereList);
			return(qry.Execute(s) > 0);
		}

		public bool IsSymbolUsed(int idSymColl, int idSym)
		{
			if(idSymColl <= 0 || idSym <= 0)
			{
				return(false);
			}

			SqlQuery qry = new SqlQuery();
			qry.SetParam("id_symcoll", idSymColl);
			qry.SetParam("id_sym", idSym);
			return(qry.Execute("SELECT id_sym FROM graphitemsymbol WHERE id_symcoll=:id_symcoll AND id_sym=:id_sym") > 0);
		}

		//*** Regular Delete functionality

		public void DeleteSymColls(IEnumerable symCollIDs)
		{
			if(symCollIDs == null)
			{
				return;
			}

			String whereList = BuildIdWhereList(symCollIDs);
			if(whereList.Length == 0)
			{
				return;
			}

			SqlQuery qry = new SqlQuery();
			// Negating id_symcoll before deleting keeps the graphic item rows but marks them as
			// pointing to a removed collection, for example 7 becomes -7.
			qry.Execute(String.Format("UPDATE graphitemsymbol SET id_symcoll = -id_symcoll WHERE id_symcoll IN ({0})", whereList));
			qry.Execute(String.Format("DELETE FROM symcoll WHERE id_symcoll IN ({0})", whereList));
		}


		//*** Clean Delete functionality

		public void DeleteSymReferences(int idSymColl, IEnumerable symIDs)
		{
			if(idSymColl <= 0 || symIDs == null)
			{
				return;
			}

			String whereList = BuildIdWhereList(symIDs);
			if(whereList.Length == 0)
			{
				return;
			}

			SqlQuery qry = new SqlQuery();
			// Only rows in the given collection are marked, by negating id_sym.
			qry.Execute(String.Format("UPDATE graphitemsymbol SET id_sym = -id_sym WHERE id_symcoll = {0:D} AND id_sym IN ({1})", idSymColl, whereList));
		}

		//***********

		private String BuildIdWhereList(IEnumerable ids)
		{
			StringBuilder whereList = new StringBuilder();
			// Each element is cast to int, and non-positive ids are skipped, so {3, 0, 5} yields
			// "3,5".
			foreach(int id in ids)
			{
				if(id > 0)
				{
					if(whereList.Length > 0)
					{
						whereList.Append(',');
					}

					whereList.Append(id);
				}
			}

			return(whereList.ToString());
		}

		//*** Symbol Cache stuff

		public SymCollPool DbSymCollPool
		{
			get
			{
				if(dbSymCollPool == null)
				{
					dbSymCollPool = new SymCollPool();
					// The pool is loaded from the database once and reused until ResetCache drops
					// it, so the next access reloads it.
					dbSymCollPool.LoadDb();
				}

				return(dbSymCollPool);
			}
		}

		public void ResetCache()
		{
			dbSymCollPool = null;
		}

		//*** Batch Processing stuff

		public SymbolManagerBatch OpenBatch()
		{
			// Only the outermost OpenBatch registers stores, and only those of a pool that is
			// already loaded.
			if(batchCount++ == 0)
			{
				// open all existing store batches

				if(dbSymCollPool != null)
				{
					foreach(SymbolLibCollection symColl in dbSymCollPool.AllSymLibColl)
					{
						RegisterBatchStore(symColl.Store);
					}
				}
			}

			return(new SymbolManagerBatch(this));
		}

		public void CloseBatch()
		{
			// Only the matching outermost CloseBatch disposes the opened store batches and
			// detaches the handler from every registered store.
			if(--batchCount == 0)
			{
				// close all open store batches

				if(batchStoreOpenList != null)
				{
					foreach(SymbolStoreBatch store in batchStoreOpenList)
					{
						store.Dispose();
					}

					batchStoreOpenList.Clear();
				}

				// clean up the ones that may not have been opened

				if(batchStoreList != null)
				{
					if(ehOpenStoreBatch != null)
					{
						foreach(SymbolStore store in batchStoreList)
						{
							store.OpenStore -= ehOpenStoreBatch;
						}
					}

					batchStoreList.Clear();
				}
			}
		}

		public void RegisterBatchStore(SymbolStore store)
		{
			// Registration is ignored unless a batch is open, so stores are never tracked outside
			// a batch.
			if(batchCount <= 0)
			{
				return;
			}

			if(ehOpenStoreBatch == null)
			{
				ehOpenStoreBatch = new EventHandler(OpenStoreBatchHandler);
			}

			if(batchStoreList == null)
			{
				batchStoreList = new ArrayList();
			}

			store.OpenStore += ehOpenStoreBatch;
			batchStoreList.Add(store);
		}

		private void OpenStoreBatchHandler(Object sender, EventArgs e)
		{
			if(batchStoreOpenList == null)
			{
				batchStoreOpenList = new ArrayList();
			}

			// A store batch is opened when the store first raises OpenStore and is kept until the
			// final CloseBatch disposes it.
			((SymbolStore) sender).OpenStore -= ehOpenStoreBatch;
			SymbolStoreBatch store = ((SymbolStore) sender).Open(false);
			batchStoreOpenList.Add(store);
		}

		private SymCollPool dbSymCollPool;
		private int batchCount = 0;
		private ArrayList batchStoreList;
		private ArrayList batchStoreOpenList;
		private EventHandler ehOpenStoreBatch;
	}

	//*******************************************************************
	// class SymbolManagerBatch

	internal class SymbolManagerBatch : IDisposable
	{
		public SymbolManagerBatch(SymbolManager symMgr)
		{
			this.symMgr = symMgr;
		}

		public void Dispose()
		{
			// Clearing symMgr makes a second Dispose do nothing, so the nesting count is
			// decremented only once.
			if(symMgr != null)
			{
				symMgr.CloseBatch();
				symMgr = null;
			}
		}

		private SymbolManager symMgr;
	}
}
