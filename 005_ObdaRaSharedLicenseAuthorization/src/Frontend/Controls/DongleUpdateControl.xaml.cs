/*
 * Code-behind for a WPF user control. Its constructor only loads the associated XAML, so layout,
 * bindings and commands come from the markup and from whatever data context the host supplies.
 */
using System.ComponentModel;
using System.Net;
using System.Windows.Threading;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Drawing.Imaging;
using System.Security.Cryptography;

using ObdaRa.Shared.License.Service;
using ObdaRa.Shared.License.Authorization.Data;
using ObdaRa.Shared.License.Authorization.Frontend.Controls;
using ObdaRa.Shared.License.Authorization.Frontend.Data;
using ObdaRa.Shared.License.Authorization.Frontend.Services;
using ObdaRa.Shared.License.Authorization.Frontend.Contract;
using ObdaRa.Shared.License.Authorization.Frontend.Resources;

namespace ObdaRa.Shared.License.Authorization.Frontend.Controls
{
	/// <summary>
	/// Interaction logic for DongleUpdateControl.xaml
	/// </summary>
	public partial class DongleUpdateControl : UserControl
	{
		public DongleUpdateControl()
		{
			// Must stay the first call so that the markup-defined elements exist before anything
			// else touches them.
			InitializeComponent();
		}
	}
}
