/*
 * A WPF value converter that turns an int state and a string parameter into an image resource
 * path: 0 selects the "全" prefix and any other value "半", giving imgRoot + prefix + "_" +
 * parameter + ".png". ConvertBack hands back the parameter.
 */
using System;
using System.Windows.Data;

namespace BrireVex
{
    internal class FullHalfShapeButtonConverter : IValueConverter
    {
        private const string imgRoot = "/BrireVex;component/Images/";

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed int; any other type throws InvalidCastException during
            // binding.
            int v = (int)value;
            string lang = null;

            if (v == 0)
            {
                lang = "全";
            }
            else
            {
                lang = "半";
            }

            string arg = (string)parameter;

            return imgRoot + lang + "_" + arg + ".png";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return parameter;
        }
    }
}
