/*
 * A WPF value converter whose Convert and ConvertBack both return null for every input, so a
 * binding using it always receives null in either direction.
 */
using System;
using System.Windows.Data;

namespace RenneNex.MELLETRA.UI.Win.Resources
{
    class TabItemColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
