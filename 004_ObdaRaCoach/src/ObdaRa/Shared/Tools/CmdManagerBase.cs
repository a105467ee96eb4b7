/*
 * Routes commands, identified by values of T, between UI elements and handlers. Command handlers
 * and UI-update handlers are kept in per-command lists. Menu items, buttons and controls are
 * mapped in cmdActors to a command id and optional data, and their Click events lead to
 * InvokeCommand. Before a handler runs, the update handlers are asked whether the command is
 * available. Button, hosted-control and control states are refreshed on each Application.Idle, and
 * menu item states whenever their drop-down opens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using ObdaRa.Shared.Tools.ErrorHandling;

namespace ObdaRa.Shared.Tools
{
	public class CmdManagerBase<T> 
		where T : IComparable
	{
		/// <summary>
		/// Lists keep registration order; invocation and update routing start at the end, so the
		/// newest handler comes first.
		/// </summary>
		protected Dictionary<T, List<Object>> cmdHandlers = new Dictionary<T,List<Object>>();
		protected Dictionary<T, List<Object>> cmdUpdateUIHandlers = new Dictionary<T,List<object>>();
		/// <summary>
		/// One entry per component, holding the command id and data it invokes; registering a
		/// component again overwrites its entry.
		/// </summary>
		protected Dictionary<Component, InvokeCmdData<T>> cmdActors = new Dictionary<Component,InvokeCmdData<T>>();

		protected struct InvokeCmdData<K>
			where K : IComparable
		{
			private K cmdId;
			private object data;

			public InvokeCmdData( K cmdId, object data)
			{
				this.cmdId = cmdId;
				this.data = data;
			}

			public K CmdId
			{
				get { return cmdId; }
			}

			public object Data
			{
				get { return data; }
			}
		}

		public CmdManagerBase()
		{
			// Application.Idle is a static event, so this subscription keeps the manager
			// referenced and polling for as long as the application runs.
			Application.Idle += new EventHandler(CMDIdleEvent);
		}

		public void RegisterCmd(T id, Object cmdHandler)
		{
			RegisterHandler(cmdHandlers, id, cmdHandler);
		}

		public void RegisterCmd(T id, Object action, CmdUpdateUIHandler cmdUIHandler)
		{
			RegisterHandler(cmdHandlers, id, action);
			RegisterHandler(cmdUpdateUIHandlers, id, cmdUIHandler);
		}

		public void RegisterCmdUI(T id, CmdUpdateUIHandler cmdUIHandler)
		{
			RegisterHandler(cmdUpdateUIHandlers, id, cmdUIHandler);
		}

		public void UnregisterCmd(T id, CmdHandler cmdHandler)
		{
			UnregisterHandler(cmdHandlers, id, cmdHandler);
		}

		public void UnregisterCmdEx(T id, CmdHandlerEx<T> cmdHandler)
		{
			UnregisterHandler(cmdHandlers, id, cmdHandler);
		}

		public void UnregisterCmd(T id, CmdHandler cmdHandler, CmdUpdateUIHandler cmdUIHandler)
		{
			UnregisterHandler(cmdHandlers, id, cmdHandler);
			UnregisterHandler(cmdUpdateUIHandlers, id, cmdUIHandler);
		}

		public void UnregisterCmdEx(T id, CmdHandlerEx<T> cmdHandler, CmdUpdateUIHandler cmdUIHandler)
		{
			UnregisterHandler(cmdHandlers, id, cmdHandler);
			UnregisterHandler(cmdUpdateUIHandlers, id, cmdUIHandler);
		}

		public void UnregisterCmdUI(T id, CmdUpdateUIHandler cmdUIHandler)
		{
			UnregisterHandler(cmdUpdateUIHandlers, id, cmdUIHandler);
		}

		/// <summary>
		/// The list is created on first use, and a handler that is already present (by Equals) is
		/// not added again.
		/// </summary>
		protected void RegisterHandler(Dictionary<T, List<Object>> table, T id, Object handler)
		{
			if (!table.ContainsKey(id))
			{
				table.Add(id, new List<Object>());
			}
			List<object> handlers = table[id];
			if (!handlers.Contains(handler))
			{
				handlers.Add(handler);
			}
		}

		/// <summary>
		/// An emptied list is removed, so a key that is present always means at least one handler
		/// exists.
		/// </summary>
		protected void UnregisterHandler(Dictionary<T, List<Object>> table, T id, Object handler)
		{
			if (!table.ContainsKey(id))
			{
				return; // nothing to remove
			}

			List<Object> handlers = table[id];
			handlers.Remove(handler);
			if (handlers.Count == 0)
			{
				table.Remove(id);
			}		
		}

		public void RegisterToolBarCommands(ToolStrip toolStrip)
		{
			foreach (ToolStripItem anItem in toolStrip.Items)
			{
				if ((anItem is ToolStripButton) && (anItem.Tag != null))
				{
					// Every tagged button's tag must name a member of T; otherwise Enum.Parse
					// throws.
					T id = (T) Enum.Parse(typeof(T), anItem.Tag.ToString());
					RegisterToolStripButton(id, (ToolStripButton) anItem);
				}
			}
		}

		public void RegisterToolStripMenuItem(T id, ToolStripMenuItem item)
		{
			RegisterToolStripMenuItemEx(id, item, null);
		}

		public void RegisterToolStripMenuItemEx(T id, ToolStripMenuItem item, Object data)
		{
			item.Click -= new EventHandler(ClickHandler);
			item.Click += new EventHandler(ClickHandler);

			// The item must already sit in its parent menu for this hook to be set; without an
			// owner, only the cmdActors entry is made.
			ToolStripItem ownerItem = item.OwnerItem;
			if ((ownerItem != null) && (ownerItem is ToolStripDropDownItem))
			{
				ToolStripDropDown stripDown = ((ToolStripDropDownItem) ownerItem).DropDown;
				if (stripDown != null)
				{
					// Removing first keeps exactly one Opened subscription, even though many items
					// share the same drop-down.
					stripDown.Opened -= new EventHandler(ToolStripDropDown_Opened);
					stripDown.Opened += new EventHandler(ToolStripDropDown_Opened);
				}
			}
			cmdActors[item] = new InvokeCmdData<T>(id, data);
		}

		public void RegisterToolStripMenuItemCopy(ToolStripMenuItem orgItem, ToolStripMenuItem newItem)
		{
			if (!cmdActors.ContainsKey(orgItem))
				return;		// Nothing to copy

			InvokeCmdData<T> cmdData = cmdActors[orgItem];
			RegisterToolStripMenuItemEx(cmdData.CmdId, newItem, cmdData.Data);
		}

		public void RegisterToolStripButton(T id, ToolStripButton button)
		{
			RegisterToolStripButtonEx(id, button, null);
		}

		public void RegisterToolStripButtonEx(T id, ToolStripButton button, Object data)
		{
			button.Click -= new EventHandler(ClickHandler);
			button.Click +=new EventHandler( ClickHandler);
			cmdActors[button] = new InvokeCmdData<T>(id, data);
		}

		public void RegisterControl(T id, Control control)
		{
			RegisterControlEx(id, control, null);
		}

		public void RegisterControlEx(T id, Control control, Object data)
		{
			control.Click -= new EventHandler(ClickHandler);
			control.Click += new EventHandler(ClickHandler);
			cmdActors[control] = new InvokeCmdData<T>(id, data);
		}

		public void RegisterToolStripControl(T id, ToolStripControlHost control)
		{
			RegisterToolStripControlEx(id, control, null);
		}

		public void RegisterToolStripControlEx(T id, ToolStripControlHost control, Object data)
		{
			// No Click is hooked here; hosted controls are only refreshed on idle.
			cmdActors[control] = new InvokeCmdData<T>(id, data);
		}

		/// <summary>
		/// The walk recurses into submenus. Click subscriptions stay attached, but ClickHandler
		/// ignores components that are no longer in cmdActors.
		/// </summary>
		public void UnregisterToolStripItem(ToolStripItem item)
		{
			cmdActors.Remove(item);

			if (item is ToolStripDropDownItem)
			{
				foreach (ToolStripItem child in ((ToolStripDropDownItem)item).DropDown.Items)
				{
					UnregisterToolStripItem(child);
				}
			}
		}

		public void UnregisterControl(Control control)
		{
			cmdActors.Remove(control);
		}

		protected void UnregisterToolStripItemCollection(ToolStripItemCollection items)
		{
			foreach (ToolStripItem anItem in items)
			{
				UnregisterToolStripItem(anItem);
			}
		}

		public void UnregisterToolStrip(ToolStrip toolStrip)
		{
			UnregisterToolStripItemCollection(toolStrip.Items);
		}

		public void RegisterToolStripDisposed(ToolStrip toolStrip)
		{
			if (toolStrip is ToolStripDropDown)
			{
				((ToolStripDropDown) toolStrip).Opened -= new EventHandler(ToolStripDropDown_Opened);
				((ToolStripDropDown) toolStrip).Opened += new EventHandler(ToolStripDropDown_Opened);
			}
			// When the strip is disposed, its items are unregistered and the drop-down's Opened
			// hook is removed.
			toolStrip.Disposed += new EventHandler(toolStrip_Disposed);
		}

		void toolStrip_Disposed(object sender, EventArgs e)
		{
			if (sender is ToolStrip)
			{
				UnregisterToolStrip(sender as ToolStrip);
			}
			if (sender is ToolStripDropDown)
			{
				((ToolStripDropDown) sender).Opened -= new EventHandler(ToolStripDropDown_Opened);
			}
		}

		/// <summary>
		/// Copies the first registered ToolStripItem for the id: text, image and tag, and for menu
		/// items also the shortcut and a submenu rebuilt recursively from sub-item tags that
		/// convert to T. If nothing is registered, the id's ToString becomes the text. The new item
		/// is registered itself, before it has an owner.
		/// </summary>
		public ToolStripMenuItem CreateMenuItem(T cmdId)
		{
			ToolStripMenuItem retItem = null;

			foreach (ToolStripItem item in 
				from kvp in cmdActors
				where kvp.Key is ToolStripItem && kvp.Value.CmdId.Equals(cmdId)
				select kvp.Key)
			{
				retItem = new ToolStripMenuItem(item.Text, item.Image);
				retItem.Tag = item.Tag;
				if (item is ToolStripMenuItem)
				{
					ToolStripMenuItem itemSource = item as ToolStripMenuItem;
					retItem.ShortcutKeys = itemSource.ShortcutKeys;
					foreach (ToolStripItem subItem in itemSource.DropDown.Items)
					{
						if (subItem.Tag != null)
						{
							object cmdSubId = ConvertToCmdId(subItem.Tag);
							if (cmdSubId != null)
							{
								retItem.DropDown.Items.Add(CreateMenuItem((T)cmdSubId));
							}
						}
					}
				}
				break;
			}
			if (retItem == null)
			{
				retItem = new ToolStripMenuItem(cmdId.ToString());
			}
			RegisterToolStripMenuItem(cmdId, retItem);
			return retItem;
		}

		/// <summary>
		/// Returns the boxed enum value, or null if T is not an enum or the text does not parse;
		/// derived classes can override this for other id types.
		/// </summary>
		protected virtual object ConvertToCmdId(object t)
		{
			if (typeof(T).IsEnum && (t != null))
			{
				try
				{
					return (T) Enum.Parse(typeof(T), t.ToString());
				}
				catch
				{
				}
			}
			return null;
		}

		public ToolStripMenuItem CreateMenuItem(T cmdId, bool setChecked)
		{
			ToolStripMenuItem retItem = CreateMenuItem(cmdId);
			retItem.Checked = setChecked;
			return retItem;
		}

		public bool InvokeCommand(T cmdid, Object cmdData)
		{
			return InvokeCommand(new InvokeCmdData<T>(cmdid, cmdData));
		}

		public bool InvokeCommand(T cmdid)
		{
			return InvokeCommand(cmdid, null);
		}

		/// <summary>
		/// The update handlers decide availability first. Handlers are tried from the newest: a
		/// CmdHandlerEx that returns true ends the call, then OnInvokeCommand gets a chance, a
		/// declining CmdHandlerEx passes on to the next older handler, and otherwise the handler is
		/// called as a CmdHandler. Exceptions are reported through ErrorHandler and give false.
		/// </summary>
		protected bool InvokeCommand(InvokeCmdData<T> cmdData)
		{
			try
			{
				if (!cmdHandlers.ContainsKey(cmdData.CmdId))
					return false;

				List<Object> handlers = cmdHandlers[cmdData.CmdId];
				if (!IsCommandEnabled(cmdData.CmdId, cmdData.Data))
				{
					return false;
				}
				for (int i = handlers.Count - 1; i >= 0; i--)
				{
					object handler = handlers[i];
					if ((handler is CmdHandlerEx<T>) && ((CmdHandlerEx<T>)handler).Invoke(cmdData.CmdId, cmdData.Data))
					{
						return true;
					}
                    if (OnInvokeCommand(handler, cmdData))
                    {
                        return true;
                    }
					if (handler is CmdHandlerEx<T>)
					{
						continue;
					}

					CmdHandler cmdHandler = (CmdHandler) handlers[i];
					cmdHandler();
					return true;
				}
				return false;
			}
			catch (Exception ex)
			{
				ErrorHandler.ReportError(ex);
				return false;
			}
		}

        protected virtual bool OnInvokeCommand(object handler, InvokeCmdData<T> cmdData)
        {
            return false;
        }


		protected bool InvokeUpdateUI(CmdUpdateUI updateUI)
		{
			if (!cmdUpdateUIHandlers.ContainsKey((T) updateUI.CmdId))
				return false;		// No Command Handling for this command

			List<Object> updateHandlers = cmdUpdateUIHandlers[(T) updateUI.CmdId];
			if (updateHandlers != null)
			{
				// Each handler starts with ContinueRouting false and sets it to true to pass the
				// update on to older handlers; true is returned as soon as one handler stops the
				// routing.
				for (int i = updateHandlers.Count - 1; i >= 0; i--)
				{
					CmdUpdateUIHandler uiHandler = (CmdUpdateUIHandler) updateHandlers[i];
					updateUI.ContinueRouting = false;
					uiHandler(updateUI);
					if (!updateUI.ContinueRouting)
					{
						return true;
					}
				}
			}
			return false;
		}

		protected bool IsCommandEnabled(T id, Object data)
		{
			// With no update handler registered, Available keeps the value the test object starts
			// with.
			CmdUpdateUITest ut = new CmdUpdateUITest(id, data);
			InvokeUpdateUI(ut);
			return ut.Available;
		}

		private void ClickHandler(object sender, EventArgs e)
		{
			if (cmdActors.ContainsKey(sender as Component))
			{
				InvokeCommand(cmdActors[sender as Component]);
			}
		}

		private void ToolStripDropDown_Opened(object sender, EventArgs e)
		{
			// Menu items are refreshed only here, when their drop-down opens, not on idle.
			foreach (ToolStripItem item in ((ToolStripDropDown)sender).Items)
			{
				if ((item is ToolStripMenuItem) && cmdActors.ContainsKey(item))
				{
					InvokeCmdData<T> cmdData = cmdActors[item];
					CmdUpdateUI updateCaller = new CmdUpdateUIToolStripMenuItem( cmdData.CmdId, cmdData.Data, (ToolStripMenuItem) item);
					InvokeUpdateUI(updateCaller);
				}
			}
		}

		private void CMDIdleEvent(Object sender, EventArgs e)
		{
			// ToolStripControlHost is checked before Control, and plain menu items match none of
			// the branches, so they are left to the drop-down refresh.
			foreach (object item in cmdActors.Keys)
			{
				if (item is ToolStripButton)
				{
					ToolStripButton button = (ToolStripButton) item;
					InvokeCmdData<T> cmdData = cmdActors[button];
					CmdUpdateUI updateCaller = new CmdUpdateUIToolStripButton(cmdData.CmdId, cmdData.Data, button);
					InvokeUpdateUI(updateCaller);
				}
				else if (item is ToolStripControlHost)
				{
					ToolStripControlHost controlHost = (ToolStripControlHost)item;
					InvokeCmdData<T> cmdData = cmdActors[controlHost];
					CmdUpdateUI updateCaller = new CmdUpdateUIToolStripControlHost(cmdData.CmdId, cmdData.Data, controlHost);
					InvokeUpdateUI(updateCaller);
				}
				else if (item is Control)
				{
					Control control = (Control)item;
					InvokeCmdData<T> cmdData = cmdActors[control];
					CmdUpdateUI updateCaller = new CmdUpdateUIControl(cmdData.CmdId, cmdData.Data, control);
					InvokeUpdateUI(updateCaller);
				}
			}
		}
	}
}
