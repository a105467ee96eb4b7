/*
 * Code-behind for a WPF user control; its constructor only loads the XAML layout.
 */
namespace ObdaRa.Shared.License.Authorization.Frontend.Controls
{
    using System.Windows.Controls;

    public partial class LicenseInfoControl : UserControl
    {
        public LicenseInfoControl()
        {
            InitializeComponent();
        }
    }
}
