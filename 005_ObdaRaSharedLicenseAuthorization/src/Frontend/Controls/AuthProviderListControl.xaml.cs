/*
 * Code-behind for the provider list control, which does nothing beyond loading its markup.
 */
using System.Windows;
using System.Windows.Controls;
using ObdaRa.Shared.License.Authorization.Frontend.ViewModels;

namespace ObdaRa.Shared.License.Authorization.Frontend.Controls
{
	/// <summary>
	/// Interaction logic for AuthProviderListControl.xaml
	/// </summary>
	public partial class AuthProviderListControl : UserControl
	{
		public AuthProviderListControl()
		{
			this.InitializeComponent();
		}
	}
}
