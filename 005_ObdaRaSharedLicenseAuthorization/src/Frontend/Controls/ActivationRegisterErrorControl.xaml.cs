/*
 * Code-behind for a WPF user control with no logic of its own; the constructor only calls
 * InitializeComponent to build its XAML-defined content.
 */
namespace ObdaRa.Shared.License.Authorization.Frontend.Controls
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ActivationRegisterErrorControl.xaml
    /// </summary>
    public partial class ActivationRegisterErrorControl : UserControl
    {
        public ActivationRegisterErrorControl()
        {
            InitializeComponent();
        }
    }
}
