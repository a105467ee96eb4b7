/*
 * Bindable breadcrumb item holding a target, a title, a tooltip and active and next flags.
 * IsEnabled is derived from Target and is true only when Target is neither null nor empty, so the
 * Target setter also raises a change for IsEnabled. Constructors set fields directly and raise
 * nothing.
 */
using System.ComponentModel;

namespace ObdaRa.Shared.License.Authorization.Frontend.Data
{
	public class Breadcrumb : INotifyPropertyChanged
	{
		private string target;
		private string title;
		private string tooltip;
		private bool isActive;
		private bool isNext;

		public Breadcrumb()
		{ }

		public Breadcrumb(string title)
		{
			this.title = title;
		}

		public Breadcrumb(string title, bool isActive)
		{
			this.title = title;
			this.isActive = isActive;
		}

		public Breadcrumb(string target, string title, bool isActive)
		{
			this.target = target;
			this.title = title;
			this.isActive = isActive;
		}

		public Breadcrumb(string target, string title, string tooltip)
		{
			this.target = target;
			this.title = title;
			this.tooltip = tooltip;
		}

		public Breadcrumb(string target, string title, string tooltip, bool isActive)
		{
			this.target = target;
			this.title = title;
			this.isActive = isActive;
			this.tooltip = tooltip;
		}

		/// <summary>
		/// Target, Title and ToolTip raise PropertyChanged on every set, even when the value is
		/// unchanged, while IsActive and IsNext below raise only on a real change.
		/// </summary>
		public string Target
		{
			get { return target; }
			set
			{
				target = value;
				RaisePropertyChanged("Target");
				RaisePropertyChanged("IsEnabled");
			}
		}
		public string Title
		{
			get { return title; }
			set
			{
				title = value;
				RaisePropertyChanged("Title");
			}
		}

		public string ToolTip
		{
			get { return tooltip; }
			set
			{
				tooltip = value;
				RaisePropertyChanged("ToolTip");
			}
		}

		public bool IsEnabled
		{
			get { return !string.IsNullOrEmpty(target); }
		}

		public bool IsActive
		{
			get { return isActive; }
			set
			{
				if (isActive != value)
				{
					isActive = value;
					RaisePropertyChanged("IsActive");
				}
			}
		}

		public bool IsNext
		{
			get { return isNext; }
			set
			{
				if (isNext != value)
				{
					isNext = value;
					RaisePropertyChanged("IsNext");
				}
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Does nothing when no handler is attached.
		/// </summary>
		private void RaisePropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
