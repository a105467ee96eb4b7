/*
 * The licence dialog. Its data context is an AuthLicenseViewModel, which the window joins as its
 * "View" (see the XAML), so the view model's OK and Cancel commands close it.
 */
using System.Windows;

namespace ObdaRa.Shared.License.Authorization.Frontend
{
  public partial class LicenseWindow : Window
  {
    public LicenseWindow()
    {
      InitializeComponent();
    }
  }
}
