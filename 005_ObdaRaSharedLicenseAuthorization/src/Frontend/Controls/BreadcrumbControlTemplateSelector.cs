/*
 * Chooses a breadcrumb's data template by resource key: active wins over disabled, and all other
 * crumbs get the link template.
 */
using System.Windows;
using System.Windows.Controls;
using ObdaRa.Shared.License.Authorization.Frontend.Data;

namespace ObdaRa.Shared.License.Authorization.Frontend.Controls
{
	public class BreadcrumbControlTemplateSelector : DataTemplateSelector
	{
		public override System.Windows.DataTemplate SelectTemplate(object item, System.Windows.DependencyObject container)
		{
			FrameworkElement control = container as FrameworkElement;
			Breadcrumb breadcrumb = item as Breadcrumb;

			if (control != null && breadcrumb != null)
			{
				string templateKey;
				if (breadcrumb.IsActive)
					templateKey = "ActiveBreadcrumbTemplate";
				else if (!breadcrumb.IsEnabled)
					templateKey = "DisabledBreadcrumbTemplate";
				else
					templateKey = "LinkBreadcrumbTemplate";

				// FindResource searches the container's resource scope and throws if the key is
				// not found there. A container that is not a FrameworkElement, or an item that is
				// not a Breadcrumb, returns null.
				return control.FindResource(templateKey) as DataTemplate;
			}

			return null;
		}
	}
}
