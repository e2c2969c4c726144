/*
 * Converts a bound string, used as a file name or path, into an image source via
 * ImageSource.FromFile. Only one-way binding works, since converting back throws.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using SkiaSharp;
using System.Globalization;
using static System.Net.WebRequestMethods;
using FileSystem = Microsoft.Maui.Storage.FileSystem;

namespace ALNERIO.Achievo.Converters
{
    public class StringtoImageSourceConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast throws InvalidCastException when the bound value is not a string, while
            // null casts through to null.
            return ImageSource.FromFile((string)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
