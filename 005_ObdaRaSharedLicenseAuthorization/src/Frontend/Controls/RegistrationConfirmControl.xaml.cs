/*
 * Code-behind whose constructor only loads the control's content defined in XAML through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace ObdaRa.Shared.License.Authorization.Frontend.Controls
{
	/// <summary>
	/// Interaktionslogik für RegistrationConfirmControl.xaml
	/// </summary>
	public partial class RegistrationConfirmControl : UserControl
	{
		public RegistrationConfirmControl()
		{
			InitializeComponent();
		}
	}

}
