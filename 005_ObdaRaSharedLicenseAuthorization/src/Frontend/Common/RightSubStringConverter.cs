/*
 * Binding converter that returns the last N characters of a value's string form, with N taken from
 * ConverterParameter; it converts one way only.
 */
using System;
using System.Windows.Data;

namespace ObdaRa.Shared.License.Authorization.Frontend.Common
{
	public class RightSubStringConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
            if (value == null || parameter == null)
                return null;

            // Convert.ToInt32 also accepts a string parameter from XAML. For example, "ABCDEFGH"
            // with parameter "4" gives "EFGH", while text of 4 or fewer characters is returned
            // whole.
            var len = System.Convert.ToInt32(parameter);
            var text = value.ToString();
            if (len >= text.Length)
            {
                return text;
            }

            var startIndex = text.Length - len;
            return text.Substring(startIndex);
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
