/*
 * Converts a bool to WPF Visibility, optionally inverted by the converter parameter.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows;

namespace BrireVex
{
    class BoolToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool state = (bool)value;
            // A missing parameter, or one whose text is "0", maps true to Visible and false to
            // Collapsed; any other parameter swaps them. A non-bool value throws on the cast.
            if (parameter == null || parameter.ToString() == "0")
            {
                if (state == true)
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
            else
            {
                if (state == true)
                    return Visibility.Collapsed;
                else
                    return Visibility.Visible;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return parameter;
        }
    }
}
