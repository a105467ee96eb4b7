/*
 * Property page for video graph items. SetProperty and GetProperty accept only GraphItemVideo
 * items and report success, and the designer code gives the page a fixed size with no child
 * controls.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using ObdaRa.Shared.Controls;
using ObdaRa.Shared.Utils;

namespace ObdaRa.Coach.Graph.Pages
{
	/// <summary>
	/// This is the control for video settings tab
	/// </summary>
	public class TPageVideoControl : TPageControl
	{
		private System.ComponentModel.IContainer components;

		public TPageVideoControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Returns false for items that are not video items or when an exception is thrown;
		/// otherwise it returns true and leaves the item unchanged.
		/// </summary>
		public override bool SetProperty(GraphItem item)
		{
			try
			{
				GraphItemVideo l_giveoitem = item as GraphItemVideo;
				if (l_giveoitem == null)
					return false;

				return true;
			}
			catch (System.Exception)
			{
				return false;
			}
		}

		public override bool GetProperty(GraphItem item)
		{
			try
			{
				GraphItemVideo l_giveoitem = item as GraphItemVideo;
				if (l_giveoitem == null)
					return false;

				return true;
			}
			catch (System.Exception)
			{
				return false;
			}
		}

		public override void OnDestroy()
		{
		}


		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only on explicit disposal, not on the finalizer
			// path.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TPageVideoControl));

			this.SuspendLayout();
			// 
			// TPageVideoControl
			// 
			this.Name = "TPageVideoControl";
			this.Size = new System.Drawing.Size(430, 170);
			this.ResumeLayout(false);
		}
		#endregion

	}	// close class
}
