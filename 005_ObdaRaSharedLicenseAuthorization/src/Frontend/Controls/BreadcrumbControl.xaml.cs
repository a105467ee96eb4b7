/*
 * Backs a user control that shows a sequence of breadcrumbs and offers a bindable navigation
 * command.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ObdaRa.Shared.License.Authorization.Frontend.Data;

namespace ObdaRa.Shared.License.Authorization.Frontend.Controls {
    public partial class BreadcrumbControl : UserControl {
        /// <summary>
        /// Changes to this property go through OnBreadcrumbsPropertyChanged; the command property
        /// has no callback.
        /// </summary>
        public static readonly DependencyProperty BreadcrumbsProperty = DependencyProperty.Register(
            "Breadcrumbs",
            typeof(IEnumerable<Breadcrumb>),
            typeof(BreadcrumbControl),
            new PropertyMetadata(OnBreadcrumbsPropertyChanged));
        public static readonly DependencyProperty BreadcrumbNavigationCommandProperty = DependencyProperty.Register(
            "BreadcrumbNavigationCommand",
            typeof(ICommand),
            typeof(BreadcrumbControl));

        public BreadcrumbControl() {
            this.InitializeComponent();
        }

        public IEnumerable<Breadcrumb> Breadcrumbs {
            get { return (IEnumerable<Breadcrumb>) this.GetValue(BreadcrumbsProperty); }
            set { this.SetValue(BreadcrumbsProperty, value); }
        }
        
        /// <summary>
        /// Marks the first breadcrumb with IsNext false and every later one with true. It runs only
        /// when the property is given a new value, so items added to the same collection later are
        /// not updated here.
        /// </summary>
        private static void OnBreadcrumbsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (e.NewValue is IEnumerable<Breadcrumb> breadcrumbs) {
                bool isNext = false;
                foreach (var breadcrumb in breadcrumbs) {
                    breadcrumb.IsNext = isNext;
                    isNext = true;
                }
            }
        }

        public ICommand BreadcrumbNavigationCommand {
            get { return (ICommand) this.GetValue(BreadcrumbNavigationCommandProperty); }
            set { this.SetValue(BreadcrumbNavigationCommandProperty, value); }
        }
    }
}
