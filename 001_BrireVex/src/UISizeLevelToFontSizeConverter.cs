/*
 * Turns a positive size level into a font size of five percent of the level, truncated to an int;
 * zero or negative levels give 12.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace BrireVex
{
	internal class UISizeLevelToFontSizeConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			double num = (double)value;
			bool flag = num <= 0.0;
			object result;
			if (flag)
			{
				result = 12;
			}
			else
			{
				result = (int)(num * 0.05);
			}
			return result;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Returns the converter parameter instead of converting the font size back to a level.
			return parameter;
		}
	}
}
