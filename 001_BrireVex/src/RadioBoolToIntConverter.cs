using System;
using System.Windows.Data;

namespace BrireVex
{
    public class RadioBoolToIntConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The parameter must parse as an int, or FormatException is thrown. Enum values
            // compare by their underlying number.
            if (System.Convert.ToInt32(value) == int.Parse(parameter.ToString()))
                return true;
            return false;
        }

        /// <summary>
        /// Only the radio button that becomes checked sets the value (its parameter, as the
        /// property's type); the one that is unchecked leaves it.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(bool)value)
                return Binding.DoNothing;
            int iValue = int.Parse(parameter.ToString());
            // Enum.ToObject is needed because ChangeType cannot produce an enum type.
            return targetType.IsEnum ? Enum.ToObject(targetType, iValue) : System.Convert.ChangeType(iValue, targetType);
        }
    }
}
