/*
 * Code-behind for a WPF user control whose content and behaviour are defined in its XAML; the
 * class itself only loads that markup.
 */
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Net;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using ObdaRa.Shared.License.Authorization.Frontend.Data;
using ObdaRa.Shared.License.Authorization.Data;
using ObdaRa.Shared.License.Service;
using ObdaRa.Shared.License.Authorization.Frontend.Contract;
using ObdaRa.Shared.License.Authorization.Frontend.Resources;

namespace ObdaRa.Shared.License.Authorization.Frontend.Controls
{
	/// <summary>
	/// Interaction logic for ActivationManualEnterControl.xaml
	/// </summary>
	public partial class ActivationManualEnterControl : UserControl
	{
		public ActivationManualEnterControl()
		{
			// Builds the element tree from the XAML; named elements exist only after this call.
			InitializeComponent();
		}
	}
}
