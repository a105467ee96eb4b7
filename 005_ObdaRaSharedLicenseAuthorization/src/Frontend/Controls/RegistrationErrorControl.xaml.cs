/*
 * Code-behind for a user control that only loads its markup.
 */
using System.Windows.Controls;

namespace ObdaRa.Shared.License.Authorization.Frontend.Controls {
    public partial class RegistrationErrorControl : UserControl {

        public RegistrationErrorControl() {
            this.InitializeComponent();
        }
    }
}
