/*
 * Maps a bool to a highlight color for bindings: true gives yellow, false gives transparent.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Manager.ViewModels
{
    public class BoolToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool)value ? Color.Yellow : Color.Transparent;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any color other than exactly yellow, transparent included, converts back to false.
            return ((Color)value == Color.Yellow ? true : false);

        }
    }
}
