/*
 * Serves as a base for dialog view models that are handed a view and a visual-states root by role
 * string and that follow their loading and closing. The first attached view triggers OnLoaded
 * once. A Window view routes its Closing and Closed events to OnClosingWindow and OnClosedWindow,
 * with DialogResult deciding whether the dialog was OK. Requested visual states are remembered, so
 * a state asked for before the states root exists or has loaded is applied without transitions
 * once it loads.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using ObdaRa.Shared.License.Authorization.Frontend.Common;
using ObdaRa.Shared.License.Authorization.Frontend.Contract;
using Microsoft.Win32;

namespace ObdaRa.Shared.License.Authorization.Frontend.ViewModels
{
    internal abstract class ViewModelBase : DependencyObject, IViewModelContextAware
    {
        private const string contextRoleView = @"View";
        private const string contextRoleVisualStates = @"VisualStates";

        private FrameworkElement contextView;
        private bool isLoaded;
        private FrameworkElement visualStatesRoot;
        private string lastVisualStateName;

        /// <summary>
        /// Lets bindings request a visual state by name through the command parameter.
        /// </summary>
        public ICommand GoToVisualStateCommand { get; private set; }

        public ViewModelBase()
        {
            GoToVisualStateCommand = new DelegateCommand<string>(GoToVisualState);
        }

        #region IContextAware members

        public void AttachContextElement(FrameworkElement element, string contextRole)
        {
            // Roles other than the two constants are ignored.
            switch (contextRole)
            {
                case contextRoleView:
                    AttachView(element);
                    break;
                case contextRoleVisualStates:
                    AttachVisualStatesRoot(element);
                    break;
            }
        }

        public void DetachContextElement(FrameworkElement element, string contextRole)
        {
            switch (contextRole)
            {
                case contextRoleView:
                    DetachView(element);
                    break;
                case contextRoleVisualStates:
                    DetachVisualStatesRoot(element);
                    break;
            }
        }

        #endregion

        #region View related code

        private void AttachView(FrameworkElement view)
        {
            // Only the first view is kept; further views are ignored until that view is detached.
            if (contextView != null)
                return;

            contextView = view;

            // An already loaded view runs the load handling now, because its Loaded event has
            // already been raised.
            if (contextView.IsLoaded)
                HandleViewLoaded();
            else
                contextView.Loaded += ContextViewLoaded;

            if (contextView is Window)
                AttachWindow((Window)contextView);
        }

        private void DetachView(FrameworkElement view)
        {
            // Detaching a different element, or any element when no view is attached, does
            // nothing.
            if (contextView != view)
                return;

            if (contextView != null)
            {
                if (contextView is Window)
                    DetachWindow((Window)contextView);

                contextView.Loaded -= ContextViewLoaded;
                contextView = null;
            }
        }

        private void AttachWindow(Window window)
        {
            window.Closing += window_Closing;
            window.Closed += window_Closed;
        }

        private void DetachWindow(Window window)
        {
        }

        private void ContextViewLoaded(object sender, RoutedEventArgs e)
        {
            // The handler unsubscribes itself, so the load handling is tied to the first Loaded
            // event.
            if (contextView != null)
                contextView.Loaded -= ContextViewLoaded;

            HandleViewLoaded();
        }

        private void HandleViewLoaded()
        {
            // isLoaded is never reset, so OnLoaded runs at most once per view model, even across
            // detaching a view and attaching another.
            if (!isLoaded)
            {
                isLoaded = true;
                OnLoaded();
            }
        }

        protected virtual void OnLoaded()
        {
        }

        private void window_Closing(object sender, CancelEventArgs e)
        {
            Window wnd = (Window)sender;

            // A DialogResult of null counts as not OK, and the close is cancelled when the
            // override returns false.
            if (!OnClosingWindow(wnd.DialogResult ?? false))
                e.Cancel = true;
        }

        private void window_Closed(object sender, EventArgs e)
        {
            Window wnd = (Window)sender;

            OnClosedWindow(wnd.DialogResult ?? false);
        }

        protected virtual bool OnClosingWindow(bool isOK)
        {
            return true;
        }

        protected virtual void OnClosedWindow(bool isOK)
        {
        }

        protected void CloseWindow(bool isOK)
        {
            // In WPF, setting DialogResult on a window shown with ShowDialog closes it, which
            // raises Closing with this value.
            if (contextView is Window)
                ((Window)contextView).DialogResult = isOK;
        }

        #endregion

        #region Visual states related code

        private void AttachVisualStatesRoot(FrameworkElement element)
        {
            // As with views, only the first states root is kept until it is detached.
            if (visualStatesRoot != null)
                return;

            visualStatesRoot = element;

            if (visualStatesRoot.IsLoaded)
                InitVisualState();
            else
                visualStatesRoot.Loaded += LoadedVisualStatesRoot;
        }

        private void DetachVisualStatesRoot(FrameworkElement element)
        {
            if (visualStatesRoot == element)
            {
                visualStatesRoot.Loaded -= LoadedVisualStatesRoot;
                visualStatesRoot = null;
            }
        }

        private void LoadedVisualStatesRoot(object sender, RoutedEventArgs e)
        {
            // A root that was detached before it loaded has already been cleared, so nothing is
            // applied.
            if (visualStatesRoot == null)
                return;

            visualStatesRoot.Loaded -= LoadedVisualStatesRoot;

            InitVisualState();
        }

        private void InitVisualState()
        {
            // Replays the remembered state without transitions so the root starts in it; nothing
            // happens if no state was requested.
            if (lastVisualStateName != null)
                GoToVisualState(lastVisualStateName, false);
        }

        protected void GoToVisualState(string stateName)
        {
            GoToVisualState(stateName, true);
        }

        protected void GoToVisualState(string stateName, bool useTransitions)
        {
            // The name is stored even when there is no root, and OnVisualStateChanged runs either
            // way.
            lastVisualStateName = stateName;

            if (visualStatesRoot != null)
                VisualStateManager.GoToElementState(visualStatesRoot, stateName, useTransitions);

            OnVisualStateChanged(stateName);
        }

        protected virtual void OnVisualStateChanged(string newStateName)
        {
        }

        #endregion
    }
}
