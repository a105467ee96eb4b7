/*
 * Code-behind for a WPF user control whose constructor only loads the layout defined in XAML.
 */
namespace ObdaRa.Shared.License.Authorization.Frontend.Controls
{
    using System.Windows.Controls;

    public partial class RegistrationRegisteredControl : UserControl
    {
        public RegistrationRegisteredControl()
        {
            InitializeComponent();
        }
    }
}
