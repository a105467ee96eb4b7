/*
 * One named step in a progress display, with a fixed title and a status that bound views follow
 * through change notification.
 */
using System.ComponentModel;

using ObdaRa.Shared.License.Authorization.Data;

namespace ObdaRa.Shared.License.Authorization.Frontend.Data
{
	class ProgressStep : INotifyPropertyChanged
	{
		#region Fields

		readonly string title;
		ProgressStepStatus status;

		#endregion

		#region Constructors

		public ProgressStep(string title)
		{
			this.title = title;
			// Every step starts as Initialized.
			this.status = ProgressStepStatus.Initialized;
		}

		#endregion

		#region Properties

		public string Title
		{
			get { return title; }
		}

		public ProgressStepStatus Status
		{
			get { return status; }
			set {
				// Raises PropertyChanged only on an actual change, so assigning the same status
				// again does not refresh bindings.
				if (status != value)
				{
					status = value;
					RaisePropertyChanged("Status");
				}
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Lets list controls show the title without a data template.
		/// </summary>
		public override string ToString()
		{
			return title;
		}

		#endregion

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		void RaisePropertyChanged(string propertyName)
		{
			// Copying to a local keeps a handler that is removed after the null check from causing
			// a call on null.
			var handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion
	}
}
