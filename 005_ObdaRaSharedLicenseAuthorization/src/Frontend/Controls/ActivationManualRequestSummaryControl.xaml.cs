/*
 * Code-behind for a summary control whose text links are opened through the bound activation view
 * model, not by the control itself.
 */
using System;
using System.Windows.Controls;
using System.Windows.Navigation;
using ObdaRa.Shared.License.Authorization.Frontend.ViewModels;

namespace ObdaRa.Shared.License.Authorization.Frontend.Controls
{
	/// <summary>
	/// Interaction logic for ActivationManualRequestSummaryControl.xaml
	/// </summary>
	public partial class ActivationManualRequestSummaryControl : UserControl
	{
		public ActivationManualRequestSummaryControl()
		{
			this.InitializeComponent();
		}

		private void summaryTextBox_RequestNavigate(object sender, RequestNavigateEventArgs e)
		{
			// If the data context is not that view model, or the link has no URI, the click does
			// nothing.
			AuthProviderActivationViewModel viewModel = this.DataContext as AuthProviderActivationViewModel;
			if (viewModel != null && e.Uri != null)
			{
				viewModel.BrowseLinkCommand.Execute(e.Uri.AbsoluteUri);
			}
		}
	}
}
