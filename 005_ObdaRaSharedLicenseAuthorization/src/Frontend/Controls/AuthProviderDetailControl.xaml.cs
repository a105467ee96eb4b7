/*
 * The constructor only loads the control's XAML content through InitializeComponent; this part
 * declares no base type or logic.
 */
namespace ObdaRa.Shared.License.Authorization.Frontend.Controls
{
    using System.Windows.Controls;
    using ObdaRa.Shared.License.Authorization.Data;

    public partial class AuthProviderDetailControl
    {
        public AuthProviderDetailControl()
            : base()
        {
            InitializeComponent();
        }
    }
}
