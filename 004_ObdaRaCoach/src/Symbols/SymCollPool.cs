/*
 * Holds the in-memory list of symbol library collections and every operation on it. It loads the
 * list from the symcoll table or from archive files, saves and compacts modified collections,
 * merges another pool in, and looks up collections and symbols. The editable and active views and
 * the merge depend on the active sport from SportsManager at the time of the call. Collections
 * with no sport count as shared by all sports. Every lookup returns the first match in list order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;

using ObdaRa.Shared.DBToolKits.OleDb;
using ObdaRa.Shared.Tools.Collections;

namespace ObdaRa.Coach.Symbols
{
	public class SymCollPool
	{
		#region Data Members

		/// <summary>
		/// The only state; every load clears it before filling it again.
		/// </summary>
		private List<SymbolLibCollection> symCollList = new List<SymbolLibCollection>();

		#endregion
		  
		#region Construction

		public SymCollPool()
		{
		}

		#endregion

		#region Debugging Aids

		[Conditional("DEBUG")]
		internal void DebugDumpAllIndexes()
		{
			foreach (SymbolLibCollection symLibColl in this.symCollList)
			{
			}
		}

		#endregion

		#region SymbolLibCollection Management

		public void LoadDb()
		{
			StringBuilder sb = null;
			this.symCollList.Clear();

			SqlQuery query = new SqlQuery();
			// ORDER BY 1 sorts by id_symcoll, which sets list order and so which collection a
			// first-match lookup finds.
			query.Execute("SELECT id_symcoll, code_symcoll, name_symcoll, location_symcoll, filename, active, import, sport, unlockpwd, indexfile FROM symcoll ORDER BY 1");
			int errCnt = 0;
			for (int i = 0, rows = query.GetRowCount(); i < rows; i++)
			{
				SymbolLibCollection newSymLibColl = new SymbolLibCollection();

				try
				{
					newSymLibColl.LoadFromDb(query.GetRow(i));
				}
				catch (Exception e)
				{
					// Only the first 20 failures are described; the 21st adds an ellipsis and
					// later ones are only counted.
					if (errCnt == 20)
					{
						sb.Append(Environment.NewLine).Append("...");
					}
					else if (errCnt < 20)
					{
						if (sb == null)
						{
							sb = new StringBuilder();
						}
						else
						{
							sb.Append(Environment.NewLine).Append(Environment.NewLine);
						}
						sb.Append(Shared.Tools.ResMgr.GetString("Messages_SymCollPool_ErrLoadSymColl", newSymLibColl.Name, newSymLibColl.Sport.Name));
						sb.Append(Environment.NewLine).Append(Shared.Tools.ErrorHandling.ErrorHandler.GetErrorMessage(e));
					}
					errCnt++;
				}

				// A row is kept only with a positive Id, even if LoadFromDb failed after setting
				// it.
				if (newSymLibColl.Id > 0)
				{
					symCollList.Add(newSymLibColl);
				}
			}

			// One message box sums up all failures after the loop, not one per row.
			if (sb != null)
			{
				sb.Append(Environment.NewLine).Append(Environment.NewLine).Append(Shared.Tools.ResMgr.GetString("Messages_SymCollPool_ErrLoadSymCollFix"));
				Shared.Tools.MsgBox.Show(sb.ToString());
			}

		}

		/// <summary>
		/// Saves every modified collection first, then compacts those whose flag is still set and
		/// clears it. Returns true when anything was saved.
		/// </summary>
		public bool SaveDb()
		{
			bool modified = false;

			//Save
			foreach (SymbolLibCollection symCol in this.symCollList.FindAll(delegate(SymbolLibCollection c) { return c.IsModified; }))
			{
				symCol.SaveDb();
				modified = true;
			}

			//Compact to Zip
			if (modified)
			{
				foreach (SymbolLibCollection symCol in this.symCollList.FindAll(delegate(SymbolLibCollection c) { return c.IsModified; }))
				{
					symCol.CompactStore();
					symCol.IsModified = false;
				}
			}

			return modified;
		}

		/// <summary>
		/// With no active sport, the whole list is replaced. Otherwise it removes shared
		/// collections, those of the active sport, and those whose file name is also in pool,
		/// keeping other sports' collections. The backward loop keeps indices valid while removing,
		/// and both pools then hold the same collection objects.
		/// </summary>
		public void MergeAndSaveDb(SymCollPool pool)
		{
			Sports.Sport sport = ObdaRa.Coach.Sports.SportsManager.Instance.ActiveSport;
			if (sport.IsEmpty)
			{
				//Clear Pool
				this.symCollList.Clear();
			}
			else
			{
				//Only Clear Active Sport 
				for (int i = this.symCollList.Count - 1; i >= 0; i--)
				{
					SymbolLibCollection symLibColl = this.symCollList[i];
					if (symLibColl.Sport.IsEmpty || symLibColl.Sport.Equals(sport) || pool.FindSymLibCollByFileName(symLibColl.FileName) != null)
					{
						this.symCollList.RemoveAt(i);
					}
				}
			}
			this.symCollList.AddRange(pool.symCollList);

			//Save
			this.SaveDb();
		}

		/// <summary>
		/// Builds the list from archive files only; a file that fails to load is skipped without
		/// any message.
		/// </summary>
		public void LoadExternal(IEnumerable symCollFileNames)
		{
			this.symCollList.Clear();

			foreach (string fileName in symCollFileNames)
			{
				SymbolLibCollection newSymLibColl = null;

				try
				{
					newSymLibColl = new SymbolLibCollection();
					newSymLibColl.LoadFromZip(fileName);
					this.symCollList.Add(newSymLibColl);
				}
				catch (Exception)
				{
				}
			}
		}

		SymbolLibCollection FindSymLibCollByFileName(string fileName)
		{
			return this.symCollList.Find(delegate(SymbolLibCollection c) { return c.MatchesFileName(fileName); });
		}

		public bool IsEmpty
		{
			get
			{
				return (this.symCollList.Count == 0);
			}
		}

		public IEnumerable AllSymLibColl
		{
			get
			{
				return this.symCollList;
			}
		}

		/// <summary>
		/// With no active sport every collection is editable; otherwise only shared ones and those
		/// of the active sport. The filter reads the active sport when it is constructed.
		/// </summary>
		public IEnumerable EditableSymLibColl
		{
			get
			{
				Sports.Sport sport = ObdaRa.Coach.Sports.SportsManager.Instance.ActiveSport;
				return (sport.IsEmpty) ? this.symCollList : new FilteredEnumerable(this.symCollList, new EnumerationFilterEditableSymLibColl());
			}
		}

		public IEnumerable ActiveSymLibColl
		{
			get
			{
				return new FilteredEnumerable(this.symCollList, new EnumerationFilterActiveSymLibColl());
			}
		}

		private class EnumerationFilterEditableSymLibColl : IEnumerationFilter
		{
			#region IEnumerationFilter Members

			public virtual bool FilterEnumeratedItem(object item)
			{
				SymbolLibCollection symLibColl = (SymbolLibCollection)item;
				return (symLibColl.Sport.IsEmpty || this.activeSport.IsEmpty || symLibColl.Sport.Equals(this.activeSport));
			}

			#endregion

			private Sports.Sport activeSport = ObdaRa.Coach.Sports.SportsManager.Instance.ActiveSport;
		}

		private class EnumerationFilterActiveSymLibColl : EnumerationFilterEditableSymLibColl
		{
			#region IEnumerationFilter Members

			/// <summary>
			/// Adds IsActive to the sport rule; with no active sport the base check passes
			/// everything, so only IsActive decides.
			/// </summary>
			public override bool FilterEnumeratedItem(object item)
			{
				return ((SymbolLibCollection)item).IsActive && base.FilterEnumeratedItem(item);
			}

			#endregion
		}

		public void AddSymLibColl(SymbolLibCollection symLibColl)
		{
			this.symCollList.Add(symLibColl);
		}

		#endregion

		#region Symbol Management

		SymbolLibCollection FindSymLibColl(int idSymColl)
		{
			// Id 0 stands for no particular collection and finds nothing.
			if (idSymColl == 0)
			{
				return null;
			}
			else
			{
				return this.symCollList.Find(delegate(SymbolLibCollection c) { return c.Id == idSymColl; });
			}
		}

		/// <summary>
		/// idSymColl 0 searches every collection in list order for the symbol id. A negative
		/// collection id or a symbol id of 0 or less returns null.
		/// </summary>
		public Symbol FindSymbol(int idSymColl, int idSym)
		{
			Symbol sym = null;
			if ((idSymColl >= 0) && (idSym > 0))
			{
				if (idSymColl == 0) //Be backward compatible! Scan all symLibColls
				{
					foreach (SymbolLibCollection symLibColl in this.symCollList)
					{
						sym = symLibColl.FindSymbolById(idSym);
						if (sym != null)
							break;
					}
				}
				else
				{
					SymbolLibCollection symLibColl = FindSymLibColl(idSymColl);
					if (symLibColl != null)
					{
						sym = symLibColl.FindSymbolById(idSym);
					}
				}
			}
			return sym;
		}

		/// <summary>
		/// Returns one more than the largest Id, or 1 when empty; ids 3, 7 and 5 give 8. Nothing is
		/// recorded, so two calls with no collection added between them return the same id.
		/// </summary>
		public int RequestSymCollId()
		{
			//调用此函数后，会预先为SymbolLibCollection申请一个id
			//Fit For Symbolic Link's Substitute View
			int id = 0;
			foreach (SymbolLibCollection symCol in symCollList)
			{
				id = Math.Max(id, symCol.Id);
			}

			return id + 1;
		}

		/// <summary>
		/// Only collections matching the source collection's code or name and protection are
		/// searched, and a symbol must match both library name and symbol name.
		/// </summary>
		public Symbol FindMatchingSymbol(Symbol srcSymbol)
		{
			//Find symbol from PERMISSION_EDIT scls inside the pool.
			//Find the symbol because the srcSymbol from drawing (loaded from v3 drawing files in XML format)
			SymbolLib srcSymLib = srcSymbol.SymbolLib;
			SymbolLibCollection srcSymLibColl = srcSymLib.SymLibColl;

			List<SymbolLibCollection>symCollect = symCollList.FindAll(delegate(SymbolLibCollection c)
			{
				return c.MatchesCodeOrNameAndProtection(srcSymLibColl);
			});

			foreach (SymbolLibCollection symLibColl in symCollect)
			{
				Symbol symbol = symLibColl.FindSymbolByName(srcSymLib.Name, srcSymbol.Name);
				if (symbol != null)
				{
					return symbol;
				}
			}

			return null;
		}

		/// <summary>
		/// Import lookups consider only collections flagged for import with matching protection,
		/// whatever their code or name.
		/// </summary>
		public Symbol FindMatchingSymbolForImport(Symbol srcSymbol)
		{
			SymbolLib srcSymLib = srcSymbol.SymbolLib;
			SymbolLibCollection srcSymLibColl = srcSymLib.SymLibColl;

			foreach (SymbolLibCollection symLibColl in this.symCollList)
			{
				if (symLibColl.IsImport && symLibColl.MatchesProtection(srcSymLibColl))
				{
					Symbol symbol = symLibColl.FindSymbolByName(srcSymLib.Name, srcSymbol.Name);
					if (symbol != null)
					{
						return symbol;
					}
				}
			}

			return null;
		}

		public SymbolLib FindMatchingSymLibForImport(SymbolLib srcSymLib)
		{
			SymbolLibCollection srcSymLibColl = srcSymLib.SymLibColl;

			foreach (SymbolLibCollection symLibColl in this.symCollList)
			{
				if (symLibColl.IsImport && symLibColl.MatchesProtection(srcSymLibColl))
				{
					SymbolLib symLib = symLibColl.GetLibraryByName(srcSymLib.Name);
					if (symLib != null)
					{
						return symLib;
					}
				}
			}

			return null;
		}

		public SymbolLibCollection FindMatchingSymCollForImport(SymbolLibCollection srcSymLibColl)
		{
			foreach (SymbolLibCollection symLibColl in this.symCollList)
			{
				if (symLibColl.IsImport && symLibColl.MatchesProtection(srcSymLibColl))
				{
					return symLibColl;
				}
			}
			return null;
		}

		/// <summary>
		/// Unlike the import lookups, this ignores the import flag but needs code or name plus
		/// protection to match.
		/// </summary>
		public SymbolLibCollection FindMatchingSymCollForExport(SymbolLibCollection srcSymLibColl)
		{
			return this.symCollList.Find(delegate(SymbolLibCollection c) { return c.MatchesCodeOrNameAndProtection(srcSymLibColl); });
		}

		#endregion
	}
}
