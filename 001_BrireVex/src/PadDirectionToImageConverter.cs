/*
 * A WPF value converter that picks a bitmap path for a pad-direction value, choosing one of three
 * image families by the ProductID of the application-wide "VersionFile" resource. IDs containing
 * "JMIN" are checked first, then "JRFP", and anything else falls to the default family. A
 * direction with no case in the chosen family yields null.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace BrireVex
{
    internal class PadDirectionToImageConverter : IValueConverter
    {
        private const string imgRoot = "/BrireVex;component/Images/";

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // FindResource throws when the key is missing, and the "as" cast gives null for an
            // object of another type, after which the ProductID access fails.
            VersionFile verFile = Application.Current.FindResource("VersionFile") as VersionFile;
            int direction = (int)value;
            string img = null;
            // In this family VER maps to the MINIHOR_R image and HOR_L to MINIVER; HOR_R has no
            // case and returns null.
            if (verFile.ProductID.Contains("JMIN"))
            {
                switch (direction)
                {
                    case (int)Util.PAD_DIRECTION.VER:
                        img = "/BrireVex;component/Images/MINIHOR_R.bmp";
                        break;
                    case (int)Util.PAD_DIRECTION.HOR_L:
                        img = "/BrireVex;component/Images/MINIVER.bmp";
                        break;
                }
            }
            else if (verFile.ProductID.Contains("JRFP"))
            {
                switch (direction)
                {
                    case (int)Util.PAD_DIRECTION.VER:
                        img = "/BrireVex;component/Images/RFVER.bmp";
                        break;
                    case (int)Util.PAD_DIRECTION.HOR_R:
                        img = "/BrireVex;component/Images/RFHOR_R.bmp";
                        break;
                    case (int)Util.PAD_DIRECTION.HOR_L:
                        img = "/BrireVex;component/Images/RFHOR_L.bmp";
                        break;
                }
            }
            else
            {
                // In the default family HOR_R maps to the RFBFHOR_L image and HOR_L to RFBFHOR_R.
                switch (direction)
                {
                    case (int)Util.PAD_DIRECTION.VER:
                        img = "/BrireVex;component/Images/RFBFVER.bmp";
                        break;
                    case (int)Util.PAD_DIRECTION.HOR_R:
                        img = "/BrireVex;component/Images/RFBFHOR_L.bmp";
                        break;
                    case (int)Util.PAD_DIRECTION.HOR_L:
                        img = "/BrireVex;component/Images/RFBFHOR_R.bmp";
                        break;
                }
            }
            return img;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns the binding parameter instead of converting back.
            return parameter;
        }
    }
}
