/*
 * Code-behind for a WPF user control whose constructor only loads its XAML markup via
 * InitializeComponent.
 */
namespace ObdaRa.Shared.License.Authorization.Frontend.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    using ObdaRa.Shared.License.Authorization.Activation;
    using ObdaRa.Shared.License.Authorization.Data;

    public partial class ActivationManualControl : UserControl
    {
        public ActivationManualControl()
        {
            InitializeComponent();
        }
    }
}
