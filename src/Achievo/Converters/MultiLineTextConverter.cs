/*
 * Turns a bound string into multi-line text by replacing every space with a newline, so "Total
 * Points" becomes two lines. Non-string values pass through unchanged, and the class can be used
 * directly as a markup extension.
 */
using System.Globalization;

namespace ALNERIO.Achievo.Converters
{
    public class MultiLineTextConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string input)
            {
                // Replace space with newline character
                return input.Replace(" ", "\n");
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            // Returning the same instance lets XAML use the converter inline without declaring it
            // as a resource.
            return this;
        }
    }
}
