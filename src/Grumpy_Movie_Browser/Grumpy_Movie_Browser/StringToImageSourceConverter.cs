/*
 * Turns a string bound in XAML into a BitmapImage decoded at 300 pixels wide. Null, blank,
 * non-string or non-absolute values give null instead of an error. Conversion back is not
 * supported.
 */
using System;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Media.Imaging;

namespace Grumpy_Movie_Browser
{
    public sealed class StringToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            if (!(value is string url) || string.IsNullOrWhiteSpace(url)) return null;
            try
            {
                return new BitmapImage(new Uri(url, UriKind.Absolute)) { DecodePixelWidth = 300 };
            }
            catch
            {
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            throw new NotSupportedException();
        }
    }
}
