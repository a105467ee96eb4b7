/*
 * Code-behind for a WPF user control; its constructor only loads the content defined in XAML
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace ObdaRa.Shared.License.Authorization.Frontend.Controls
{
	/// <summary>
	/// Interaktionslogik für RegistrationPromptRegisterControl.xaml
	/// </summary>
	public partial class RegistrationPromptRegisterControl : UserControl
	{
    public RegistrationPromptRegisterControl()
		{
			InitializeComponent();
		}

	}



}
