using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using ObdaRa.Coach.Animation;
using ObdaRa.Coach.Database;
using ObdaRa.Coach.Doc;
using ObdaRa.Coach.Graph;
using ObdaRa.Coach.Line;
using ObdaRa.Coach.Options;
using ObdaRa.Coach.Symbols;
using ObdaRa.Coach.Utils;

using ObdaRa.Shared.Tools;
using ObdaRa.Coach.Frame;
using System.Linq;

namespace ObdaRa.Coach.Frame
{
	/// <summary>
	/// Stateless no-op undo manager shared through Instance; every call does nothing and CanUndo
	/// and CanRedo always return false.
	/// </summary>
	public class UndoManagerDummy : IUndoManager
	{
		public static readonly IUndoManager Instance = new UndoManagerDummy();

		private UndoManagerDummy()
		{
		}

		#region IUndoManager Members

		public void AddState()
		{
		}

		public void RedoState()
		{
		}

		public void DeleteLastUndoState()
		{
		}

		public void DeleteLastRedoState()
		{
		}

		public void UndoState()
		{
		}

		public bool CanUndo
		{
			get
			{
				return false;
			}
		}

		public bool CanRedo
		{
			get
			{
				return false;
			}
		}

		public void Clear()
		{
		}

		#endregion


	}

	public class UndoUtils
	{
		/// <summary>
		/// Captures the view's document root and current selection into one container and
		/// serializes it into a memory stream; the stream is left positioned at its end, so
		/// DeserializeState seeks back to the start before reading.
		/// </summary>
		public static System.IO.Stream SerializeState(GraphView gv)
		{
			using (new BusyClass())
			{
				System.IO.Stream return_value = null;
				UndoStateContainer sc = new UndoStateContainer();

				var doc = gv.Doc;
				if (doc != null)
				{
					// With no document, the container keeps a null root and only the selection is
					// stored.
					sc.RootItem = doc.RootItem;
				}

				sc.SelectedGraphItems = gv.GetSelectedItems;

				if (sc != null)
				{
					var formatter = CreateDefaultFormatter(null);

					System.IO.MemoryStream ms = new System.IO.MemoryStream();
					formatter.Serialize(ms, sc);
					return_value = ms;
				}

				return return_value;
			}
		}

		/// <summary>
		/// The optional object rides in the StreamingContext, so serialized items can read it
		/// during (de)serialization; SerializeState passes null, DeserializeState passes the
		/// document's import environment.
		/// </summary>
		static System.Runtime.Serialization.IFormatter CreateDefaultFormatter(object additional)
		{
			var formatter = new
				System.Runtime.Serialization.Formatters.Binary.BinaryFormatter()
			{
				Context = new System.Runtime.Serialization.StreamingContext(
						System.Runtime.Serialization.StreamingContextStates.Other,
						additional
				)
			};
			return formatter;
		}

		/// <summary>
		/// Replaces the document root with a snapshot; nothing happens when the view has no
		/// document or the stream is null.
		/// </summary>
		public static void DeserializeState(GraphView gv, System.IO.Stream lastState)
		{
			var doc = gv.Doc;

			if (doc != null)
			{
				if (lastState != null)
				{
					// Selection is cleared before the root is swapped, so nothing stays selected
					// that belongs to the old item tree.
					gv.DeselectAll();

					UndoStateContainer sc = new UndoStateContainer();

					var importEnv = gv.Doc.GetOrigianlDocImportEnv();
					System.Runtime.Serialization.IFormatter formatter = CreateDefaultFormatter(importEnv);

					// Rewinding makes the same snapshot stream readable more than once, for
					// example on repeated undo and redo.
					lastState.Seek(0, System.IO.SeekOrigin.Begin);

					sc = formatter.Deserialize(lastState) as UndoStateContainer;

					if (sc != null)
					{
						// Items are mapped into the current document's environment before they
						// become the root.
						if (importEnv != null)
						{
							((IDocItem)sc.RootItem).TranslateDocEnv(importEnv);
						}

						doc.RootItem = sc.RootItem;

						doc.SetDirty();

						// Runs only after the new root is assigned to the document. The view then
						// ends with nothing selected; the selection stored in the snapshot is not
						// reapplied.
						sc.RootItem.DeserializationComplete();

						gv.DeselectAll();

						gv.Repaint();

						ObdaRa.Coach.Animation.FormTimeline.Instance.UpdateTimeLine();
					}
				}
			}
		}
	}

	public class CmdManager : CmdManagerBase<CmdId>
	{
		/// <summary>
		/// Runs handlers that are Commands and reports them as handled; any other handler type
		/// returns false.
		/// </summary>
		protected override bool OnInvokeCommand(object handler, InvokeCmdData<CmdId> cmdData)
		{
			if (handler is Command command)
			{
				command.Do();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Detaches each strip from its parent control before disposing it, then empties the list
		/// so it can be rebuilt.
		/// </summary>
		static void RemoveToolbars(List<ToolStrip> toolbars)
		{
			foreach (ToolStrip toolbar in toolbars)
			{
				if (toolbar.Parent != null)
				{
					toolbar.Parent.Controls.Remove(toolbar);
				}
				toolbar.Dispose();
			}

			toolbars.Clear();
		}

		List<ToolStrip> symToolbars = new List<ToolStrip>();
		List<ToolStrip> lineToolbars = new List<ToolStrip>();

		/// <summary>
		/// Rebuilds the symbol toolbars from the active symbol libraries. The current layout is
		/// captured first so that it survives the rebuild.
		/// </summary>
		public void ShowSymbolToolbars(bool show)
		{
			string layout = ToolbarHelper.Instance.SaveToolbarLayout(symToolbars);

			if (show)
			{
				// When showing with no toolbars present, the last remembered layout is used, or
				// the default layout if none was remembered.
				if (symToolbars.Count == 0)
				{
					layout = ToolbarHelper.Instance.LastSymbolToolbarLayout;
					if (string.IsNullOrEmpty( layout ))
					{
						layout = ToolbarHelper.Instance.DefaultToolbarLayout;
					}
				}
			}
			else
			{
				// Hiding stores the current layout so that a later show can restore it.
				ToolbarHelper.Instance.LastSymbolToolbarLayout = layout;
			}

			RemoveToolbars(symToolbars);

			// Toolbars are always removed; they are rebuilt only when showing and the library
			// database is open.
			if (!(show && AppDatabase.Db.IsOpen()))
			{
				return;
			}

			using (SymbolManager.Instance.OpenBatch())
			{
				foreach (SymbolLibCollection symLibColl in SymbolManager.Instance.DbSymCollPool.ActiveSymLibColl)
				{
					foreach (SymbolLib symLib in symLibColl.ActiveSymLibs)
					{
						SymToolStrip symToolStrip = new SymToolStrip(symLib);
						// Libraries that produce no buttons get no toolbar.
						if (symToolStrip.Items.Count > 0)
						{
							ToolbarHelper.Instance.AddSymbolToolbar(symToolStrip);
							symToolbars.Add(symToolStrip);
						}
					}
				}
			}

			// restore the layout again.
			ToolbarHelper.Instance.RestoreToolbarLayout( symToolbars, layout );
		}

		/// <summary>
		/// Same save, rebuild and restore cycle as the symbol toolbars, for the active line
		/// libraries; it neither checks the database nor remembers the layout.
		/// </summary>
		public void SetLineLibColl()
		{
			string layout = ToolbarHelper.Instance.SaveToolbarLayout(lineToolbars);

			RemoveToolbars(lineToolbars);

			LineLibColl lineLibColl = LineManager.GetLineLibColl();

			foreach (LineLib lineLib in lineLibColl.ActiveLineLibs)
			{
				LineToolStrip lineToolStrip = new LineToolStrip(lineLib);
				if (lineToolStrip.Items.Count > 0)
				{
					ToolbarHelper.Instance.AddLineToolbar(lineToolStrip);
					lineToolbars.Add(lineToolStrip);
				}
			}

			// restore the layout again.
			ToolbarHelper.Instance.RestoreToolbarLayout(lineToolbars, layout);
		}
	}

	public sealed class CmdClipboard
	{
		private CmdClipboard()
		{
		}

		/// <summary>
		/// Enables paste only when there is an active view and the clipboard holds a drawing item,
		/// stored under the GraphItem type's full name, or RTF or plain text.
		/// </summary>
		public static void ClipboardCanPaste(CmdUpdateUI update)
		{
			if (AppData.ViewAct == null)
			{
				update.Enabled = false;
				return;
			}

			bool canPaste = false;
			IDataObject iData = null;

			try
			{
				iData = Clipboard.GetDataObject();
			}
			catch
			{
				// Reading the clipboard can throw, for example while another process holds it; the
				// command is then disabled instead of failing.
				update.Enabled = false;
				return;
			}

			if (iData != null)
			{
				canPaste = canPaste || iData.GetDataPresent(typeof(ObdaRa.Coach.Graph.GraphItem).FullName);
				canPaste = canPaste || iData.GetDataPresent(DataFormats.Rtf);
				canPaste = canPaste || iData.GetDataPresent(DataFormats.Text);
			}

			update.Enabled = canPaste;
		}

		/// <summary>
		/// Each paste moves the pasted selection by pasteOffset and then grows it by pasteDelta, so
		/// repeated pastes fan out: after a copy the first paste moves by (6,6), the second by
		/// (12,12), the third by (18,18).
		/// </summary>
		static readonly Size pasteDelta = new Size(6, 6);
		static Size pasteOffset = pasteDelta;

		public class CmdCutSelectedItems : UndoableCommand
		{
			protected override bool Execute()
			{
				GraphView gv = AppData.ViewAct;

				if (gv == null)
				{
					return false;
				}

				bool ok = false;

				// While a rich-text box is being edited, cut acts on its text and not on drawing
				// items.
				if (AppData.RTMgr.HasActiveRichTextBoxEx())
				{
					AppData.RTMgr.CmdCut();
					ok = true;
				}
				else
				{
					// Drawing
					new CmdCopySelectedItems().DoExecute();

					// remove the items from their parent
					GraphItem gi = gv.GetSelection;
					// Returns false when nothing is selected or the selection has no parent; the
					// copy above has still run.
					if (gi != null)
					{
						var parent = gi.Parent;
						if (parent != null)
						{
							// BeforeRemove runs before the item leaves its parent.
							gi.BeforeRemove();
							parent.RemoveObject( gi );
							gv.Select( null, false );
							gv.Repaint();
							ok = true;
							
							parent.Modified = true;
						}
					}
				}

				return ok;
			}
		}

		public class CmdCopySelectedItems : Command
		{
			protected override bool Execute()
			{
				GraphView gv = AppData.ViewAct;

				if (gv == null)
				{
					return false;
				}

				bool ok = false;

				if (AppData.RTMgr.HasActiveRichTextBoxEx())
				{
					AppData.RTMgr.CmdCopy();
					ok = true;
				}
				else
				{
					GraphItem gi = gv.GetSelection;
					if (gi != null)
					{
						// Zoom is forced to 1 while the clipboard data is built, so the copied
						// data does not depend on the current zoom; it is restored afterwards.
						float oldScale = AppData.ZoomAct;
						AppData.ZoomAct = 1;
						IDataObject data = new DataObject();
						gi.SetClipBoardData(data);
						Clipboard.SetDataObject(data, false);
						AppData.ZoomAct = oldScale;
						ok = true;
						// A fresh copy restarts the paste fan-out at (6,6).
						ResetPasteOffset();
					}
				}

				return ok;
			}
		}

		public class CmdDuplicateItems : UndoableCommand
		{
			/// <summary>
			/// Goes through the clipboard and replaces its contents. Because the copy resets the
			/// offset, each duplicate lands (6,6) from the clipboard item's position.
			/// </summary>
			protected override bool Execute()
			{
				// copy items to clipboard
				new CmdCopySelectedItems().DoExecute();

				// copy clipboard to view
				new CmdPasteItems(true).DoExecute();

				return true;
			}
		}

		public class CmdPasteItems : UndoableCommand
		{
			bool forDuplicate;

			public CmdPasteItems(bool forDuplicate)
			{
				this.forDuplicate = forDuplicate;
			}

			protected override bool Execute()
			{
				GraphView view = AppData.ViewAct;
				if (view == null)
				{
					return true;		// true iff command executed successfully
				}

				using (new BusyClass())
				{
					GraphItem oldSelection = view.GetSelection;
					view.Select( null, false );

					IDataObject iData = null;
					try
					{
						iData = Clipboard.GetDataObject();
					}
					catch
					{
						return false;
					}

					if (iData == null)
					{
						return false;
					}

					if (iData.GetDataPresent(typeof(GraphItem)))
					{
						GraphItem gi = iData.GetData(typeof(GraphItem)) as GraphItem;
						if (gi != null)
						{
							IDocItem di = gi;
							if (di != null)
							{
								// Duplicates and plain pastes pass different scopes to
								// DocEnvProtectSymbols.
								di.TranslateDocEnv( new DocEnvProtectSymbols( forDuplicate ? DocEnvProtectSymbols.Scope.KeepConstructionLines : DocEnvProtectSymbols.Scope.KeepConstructionAndAnimations ));
							}

							if (gi is GraphItemSelectionNet giSelectionNet)
							{
								// Children are copied to an array first, so the loop is not
								// affected if adding a child to the root changes the net's
								// collection; each child goes to the document root and joins the
								// selection.
								var giNetChildren = giSelectionNet.Children.ToArray();
								foreach (GraphItem child in giNetChildren)
								{
									view.Doc.RootItem.AddObject(child);
									child.UpdateGroup( false );
									view.Select(child, extendSel: true);
								}
							}
							else
							{
								if (gi is GraphItemSymbol && !((GraphItemSymbol)gi).HasValidImage)
								{
									if ( view.Doc.GetOrigianlDocImportEnv() != null )
									di.TranslateDocEnv( view.Doc.GetOrigianlDocImportEnv() );
								}

								view.Doc.RootItem.AddObject(gi);
								gi.UpdateGroup( false );
								view.Select( gi, false );
							}

							OffsetPasteSelection( view );

							view.UpdateSize();
							view.Repaint();

							gi.SetDirty();

							return true;
						}
					}

					string textPlain = null;
					string textRtf = null;
					if (iData.GetDataPresent(DataFormats.Text))
					{
						textPlain = iData.GetData( DataFormats.Text ) as string;
						textRtf = null;
					}
					// RTF is checked after plain text and clears it, so RTF wins when the
					// clipboard holds both.
					if (iData.GetDataPresent(DataFormats.Rtf))
					{
						textRtf = iData.GetData( DataFormats.Rtf ) as string;
						textPlain = null;
					}

					if (textPlain != null || textRtf != null)
					{
						// If a rich-text item was selected before the paste, the text goes into
						// that item; otherwise a new text item is created.
						GraphItemRichText richTextItem = oldSelection as GraphItemRichText;
						if (richTextItem != null)
						{
							// actually paste text
							richTextItem.PerformPaste();
							view.Select( richTextItem, false );
						}
						else
						{
							GraphItemRichText gi = new GraphItemRichText();
							if (textRtf != null)
							{
								gi.RichText = textRtf;
							}
							else if (textPlain != null)
							{
								gi.PlainText = textPlain;
							}
							// The new text item is a square half the printable width wide, placed
							// a tenth of the width in; a width of 800 gives the rectangle (80, 80,
							// 400, 400).
							Size printSize = AppData.DocMgr.PrintablePageSize();
							int off = printSize.Width / 10;
							int size = printSize.Width / 2;
							gi.BoundingRect = new Rectangle( off, off, size, size );
							view.Doc.RootItem.AddObject( gi );
							gi.UpdateGroup( false );

							view.Select( gi, false );
							view.UpdateSize();
						}

						view.Repaint();

						return true;
					}

					if (iData.GetDataPresent(DataFormats.Bitmap))
					{
						Bitmap bitmap = iData.GetData( DataFormats.Bitmap ) as Bitmap;
						if (bitmap != null)
						{
							view.UpdateSize();
							view.Repaint();

							return true;
						}
					}
				}

				return true; // true iff command executed successfully
			}
		}

		/// <summary>
		/// Does nothing when the paste left no selection, and the offset then does not grow.
		/// </summary>
		static void OffsetPasteSelection(GraphView view)
		{
			GraphItem gi = view.GetSelection;

			if (gi == null)
			{
				return;
			}

			gi.EditMoveBy(view, pasteOffset);

			pasteOffset += pasteDelta;
		}

		static void ResetPasteOffset()
		{
			pasteOffset = pasteDelta;
		}
	}
}
