/*
 * Links view models to the elements that show them. Setting a Role subscribes the element to its
 * own DataContextChanged, and each data context change detaches the element from the old view
 * model and attaches it to the new one. Changing the role first detaches under the old role, then
 * attaches under the new one. The event handler is a single static method for all elements.
 */
namespace ObdaRa.Shared.License.Authorization.Frontend.Common
{
    using System.Windows;
    using ObdaRa.Shared.License.Authorization.Frontend.Contract;

    /// <summary>
    /// Attached property that tells a view model which element shows it: an element with a Role
    /// attaches itself in that role to its data context whenever the data context is a
    /// IViewModelContextAware, and detaches from the previous one.
    /// </summary>
    public static class ViewModelContext
    {
        /// <summary>
        /// The default null means no role, and every change of the value runs
        /// OnRolePropertyChanged.
        /// </summary>
        public static readonly DependencyProperty RoleProperty = DependencyProperty.RegisterAttached(
            "Role",
            typeof(string),
            typeof(ViewModelContext),
            new PropertyMetadata(null, OnRolePropertyChanged));

        public static string GetRole(DependencyObject element)
        {
            return (string)element.GetValue(RoleProperty);
        }

        public static void SetRole(DependencyObject element, string value)
        {
            element.SetValue(RoleProperty, value);
        }

        private static void OnRolePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only a FrameworkElement has a DataContext to follow, so any other object with a Role
            // is ignored.
            FrameworkElement element = d as FrameworkElement;
            if (element == null)
                return;

            // Removing before adding keeps the element subscribed at most once when its role moves
            // from one value to another.
            element.DataContextChanged -= Element_DataContextChanged;
            // The old role is detached from the current data context. Detach ignores a null role,
            // so setting a role for the first time detaches nothing.
            Detach(element, element.DataContext, (string)e.OldValue);

            // Setting the role back to null leaves the element detached and unsubscribed.
            if (e.NewValue != null)
            {
                element.DataContextChanged += Element_DataContextChanged;
                Attach(element, element.DataContext, (string)e.NewValue);
            }
        }

        private static void Element_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement element = (FrameworkElement)sender;
            // The current role is used for both the old and the new data context, because a role
            // change goes through OnRolePropertyChanged instead.
            string role = GetRole(element);

            // The old view model lets go of the element before the new one receives it.
            Detach(element, e.OldValue, role);
            Attach(element, e.NewValue, role);
        }

        private static void Attach(FrameworkElement element, object dataContext, string role)
        {
            IViewModelContextAware viewModel = dataContext as IViewModelContextAware;
            // Data contexts that are not context-aware view models, and a null role, are passed
            // over without error.
            if (viewModel != null && role != null)
                viewModel.AttachContextElement(element, role);
        }

        private static void Detach(FrameworkElement element, object dataContext, string role)
        {
            IViewModelContextAware viewModel = dataContext as IViewModelContextAware;
            if (viewModel != null && role != null)
                viewModel.DetachContextElement(element, role);
        }
    }
}
