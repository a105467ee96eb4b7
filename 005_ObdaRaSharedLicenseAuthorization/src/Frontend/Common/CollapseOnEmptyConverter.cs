/*
 * WPF converter that maps null or an empty string to Visibility.Collapsed and anything else to
 * Visible; a converter parameter equal to "Reverse", in any letter case, swaps the two results.
 */
namespace ObdaRa.Shared.License.Authorization.Frontend.Common
{
    using System;
    using System.Windows;
    using System.Windows.Data;
  
    public class CollapseOnEmptyConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool reverse = (parameter != null) && string.Equals(parameter.ToString(), "Reverse", StringComparison.OrdinalIgnoreCase);
            // Only strings are tested for emptiness, so values such as 0 or an empty collection
            // count as present.
            if (value == null || (value is string && ((string)value).Length == 0))
                return reverse ? Visibility.Visible : Visibility.Collapsed;

            return reverse ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
  
}
