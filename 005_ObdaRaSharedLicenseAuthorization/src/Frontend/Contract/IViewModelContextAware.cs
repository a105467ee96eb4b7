namespace ObdaRa.Shared.License.Authorization.Frontend.Contract
{
    using System.Windows;

    /// <summary>
    /// A view model that is told which elements show it; the role names the element's part, such
    /// as "View".
    /// </summary>
    internal interface IViewModelContextAware
    {
        void AttachContextElement(FrameworkElement element, string contextRole);
        void DetachContextElement(FrameworkElement element, string contextRole);
    }
}
