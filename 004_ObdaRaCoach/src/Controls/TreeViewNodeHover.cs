/*
 * Turns tooltip text requests that arrive as WM_NOTIFY notifications into a NodeHover event.
 * Enabling EnableNotifyMessage in the constructor makes WinForms pass messages to OnNotifyMessage.
 * That method reads the notification header from LParam, and when its code equals TTN_NEEDTEXT it
 * calls NeedText. NeedText hit-tests the current mouse position by sending a message to the
 * control's own handle, then looks up the node under that point and raises the event. Every helper
 * that sends a message copies its argument into unmanaged memory first, sends it, reads any result
 * back, and then frees the block.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices; // for Marshal

namespace ObdaRa.Coach.Controls
{
	public class TreeViewNodeHover : TreeView
	{
		/// <summary>
		/// Only messages with this id are decoded, because only for them does OnNotifyMessage treat
		/// LParam as a pointer to a header.
		/// </summary>
		private const int WM_NOTIFY = 0x004E;

		/// <summary>
		/// Because the layout is sequential, the field order decides how PtrToStructure reads the
		/// bytes at LParam.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		private struct NMHDR
		{
			public IntPtr hwndFrom;
			public int    idFrom;
			public int    code;
		}

		private const int TTN_FIRST        = -520;
		private const int TTN_NEEDTEXT    = -530;
		private const int TVM_FIRST        = 0x1000;
		private const int TVM_GETITEMRECT  = (TVM_FIRST + 14);
		private const int TVM_GETCOLUMNWIDTH = (TVM_FIRST + 29);
		private const int TVM_SUBNODEHITTEST   = (TVM_FIRST + 57);
		private const int TVM_GETSTRINGWIDTHW = (TVM_FIRST + 87);

		/// <summary>
		/// The caller fills pt before the hit test; TreeView_SubNodeHitTest copies the structure
		/// back afterwards so iItem and iSubItem can be read.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		private struct TVHITTESTINFO
		{
			public Point pt;
			public int   flags;
			public int   iItem;
			public int   iSubItem;
		}

		private const int TVIR_LABEL = 1;

		/// <summary>
		/// The int overload takes a numeric wParam and is used for the width queries and the item
		/// rectangle.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern int SendMessage(IntPtr hWnd, int uMsg, int wParam, IntPtr lParam);

		/// <summary>
		/// The IntPtr overload is used by the hit test, which passes IntPtr.Zero as wParam.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern IntPtr SendMessage(IntPtr hWnd, int uMsg, IntPtr wParam, IntPtr lParam);

		/// <summary>
		/// Initializes a new instance of the TreeViewNodeHover class.
		/// </summary>
		public TreeViewNodeHover()
		{
			// Enable NotifyMessage (so OnNotifyMessage will be called)
			SetStyle(ControlStyles.EnableNotifyMessage, true);
		}

		/// <summary>
		/// Calls arrive here only because the constructor set ControlStyles.EnableNotifyMessage.
		/// </summary>
		protected override void OnNotifyMessage(Message m)
		{
			if (m.Msg == WM_NOTIFY)
			{
				NMHDR nmhdr = (NMHDR)Marshal.PtrToStructure(m.LParam, typeof(NMHDR));
				if (nmhdr.code == TTN_NEEDTEXT)
				{
					NeedText();
				}
			}
		}

		/// <summary>
		/// NeedText sets only Node, so handlers always see NodeTextInVisible at its default of
		/// false.
		/// </summary>
		public class NodeHoverEventArgs : EventArgs
		{
			protected TreeNode m_node = null;
			protected bool m_nodeTextVisible = false;

			public TreeNode Node
			{
				get
				{
					return m_node;
				}
				set
				{
					m_node = value;
				}
			}

			public bool NodeTextInVisible
			{
				get
				{
					return m_nodeTextVisible;
				}
				set
				{
					m_nodeTextVisible = value;
				}
			}
		}

		public delegate void NodeHoverEventHandler(object sender, NodeHoverEventArgs e);
		/// <summary>
		/// The public NodeHover event forwards add and remove to this protected field, so
		/// subclasses can read or raise it directly.
		/// </summary>
		protected event NodeHoverEventHandler m_nodeHover;
		public event NodeHoverEventHandler NodeHover
		{
			add
			{
				m_nodeHover += value;
			}
			remove
			{
				m_nodeHover -= value;
			}
		}

		/// <summary>
		/// Works from Control.MousePosition at the moment of the notification, not from anything
		/// inside the notification itself.
		/// </summary>
		private void NeedText()
		{
			NodeHoverEventArgs hee = new NodeHoverEventArgs();

			TVHITTESTINFO tvhi = new TVHITTESTINFO();
			tvhi.pt = PointToClient(Control.MousePosition);
			TreeView_SubNodeHitTest(ref tvhi);
			// A negative index means the point is over no item, so no event is raised.
			if (tvhi.iItem < 0 || tvhi.iSubItem < 0)
			{
				return;
			}

			// The node is found with GetNodeAt on the client point; iItem is used only for the
			// check above.
			hee.Node = GetNodeAt(tvhi.pt);
			if (m_nodeHover != null)
			{
				m_nodeHover(this, hee);
			}
		}

		/// <summary>
		/// Compares the measured text width with the column width. For a subitem the test is width
		/// + 12 &gt; colWidth, so width 90 against column 100 gives 102 &gt; 100, which is true.
		/// For a top-level item the label rectangle is shrunk by 2 px on each side, so Left 20
		/// becomes 22, and 22 + 70 + 4 = 96 &gt; 100 gives false.
		/// </summary>
		private bool IsNodeTextHidden(TVHITTESTINFO tvhi)
		{
			Rectangle itemRect = Rectangle.Empty;
			int width, colWidth;

			if (tvhi.iSubItem > 0)
			{
				width = TreeView_GetStringWidth(Nodes[tvhi.iItem].Nodes[tvhi.iSubItem].Text);
				colWidth = TreeView_GetColumnWidth(tvhi.iSubItem);
				// 12 = this.ImageList.ImageSize.Width + 4;
				return ((width + 12) > colWidth);
			}

			width = TreeView_GetStringWidth(Nodes[tvhi.iItem].Text);
			colWidth = TreeView_GetColumnWidth(0);

			TreeView_GetItemRect(tvhi.iItem, TVIR_LABEL, ref itemRect);
			itemRect = Rectangle.Inflate(itemRect, -2, -2);
			return ((itemRect.Left + width + 4) > colWidth);
		}

		/// <summary>
		/// Copies tvhi into a newly allocated unmanaged block, sends the pointer, copies the block
		/// back into tvhi, and then frees it.
		/// </summary>
		private void TreeView_SubNodeHitTest(ref TVHITTESTINFO tvhi)
		{
			IntPtr pfptvhi = Marshal.AllocHGlobal(Marshal.SizeOf(tvhi));
			Marshal.StructureToPtr(tvhi, pfptvhi, true);

			SendMessage(Handle, TVM_SUBNODEHITTEST, IntPtr.Zero, pfptvhi);
			tvhi = (TVHITTESTINFO)Marshal.PtrToStructure(pfptvhi, typeof(TVHITTESTINFO));
			Marshal.FreeHGlobal(pfptvhi);
		}

		private int TreeView_GetColumnWidth(int iCol)
		{
			return SendMessage(Handle, TVM_GETCOLUMNWIDTH, iCol, IntPtr.Zero);
		}

		/// <summary>
		/// StringToHGlobalAuto copies the text into unmanaged memory so its pointer can be passed
		/// as lParam; the block is freed after the call returns.
		/// </summary>
		private int TreeView_GetStringWidth(string psz)
		{
			IntPtr pfpsz = Marshal.StringToHGlobalAuto(psz);
			int ret = SendMessage(Handle, TVM_GETSTRINGWIDTHW, 0, pfpsz);
			Marshal.FreeHGlobal(pfpsz);
			return ret;
		}

		/// <summary>
		/// Copies an empty Rectangle into unmanaged memory, sends iItem as wParam, and reads the
		/// block back into lpRect; the method always returns true.
		/// </summary>
		private bool TreeView_GetItemRect(int iItem, int code, ref Rectangle lpRect)
		{
			Rectangle rect = new Rectangle();
			IntPtr pfprc = Marshal.AllocHGlobal(Marshal.SizeOf(rect));

			Marshal.StructureToPtr(rect, pfprc, true);
			SendMessage(Handle, TVM_GETITEMRECT, iItem, pfprc);

			lpRect = (Rectangle)(Marshal.PtrToStructure(pfprc, typeof(Rectangle)));
			Marshal.FreeHGlobal(pfprc);
			return true;
		}
	}
}
