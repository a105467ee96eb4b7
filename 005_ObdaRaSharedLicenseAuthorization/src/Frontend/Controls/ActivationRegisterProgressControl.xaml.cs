/*
 * Code-behind for a WPF user control with no logic of its own: the constructor only builds the
 * visual tree defined in its XAML.
 */
namespace ObdaRa.Shared.License.Authorization.Frontend.Controls
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ActivationRegisterProgressControl.xaml
    /// </summary>
    public partial class ActivationRegisterProgressControl : UserControl
    {
        public ActivationRegisterProgressControl()
        {
            InitializeComponent();
        }
    }
}
