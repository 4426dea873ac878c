using System;
using System.Runtime.InteropServices;
using System.Windows.Data;

namespace BrireVex
{
    /// <summary>
    /// Sequential layout keeps x then y as two adjacent 16-bit fields, so an array of these
    /// marshals as packed coordinate pairs.
    /// </summary>
    [Serializable, StructLayout(LayoutKind.Sequential)]
    public struct PTTYPE
    {
        public Int16 x, y;

        /// <summary>
        /// The casts drop any fraction (12.7 becomes 12, -3.9 becomes -3). Values outside the Int16
        /// range do not survive the cast.
        /// </summary>
        public PTTYPE(double x, double y)
        {
            this.x = (Int16)x;
            this.y = (Int16)y;
        }
    }

    [System.Runtime.Serialization.DataContract]
    public class OneStroke
    {
        [System.Runtime.Serialization.DataMember]
        public int iCount;

        [System.Runtime.Serialization.DataMember]
        public string pts;
    }

    [System.Runtime.Serialization.DataContract]
    public class StrokeResult
    {
        [System.Runtime.Serialization.DataMember]
        public int iCount;

        [System.Runtime.Serialization.DataMember]
        public OneStroke[] strokes;
    }

    [System.Runtime.Serialization.DataContract]
    public class WordRecogResult
    {
        [System.Runtime.Serialization.DataMember]
        public int taskType;

        [System.Runtime.Serialization.DataMember]
        public Int16 counter;
        [System.Runtime.Serialization.DataMember]
        public UInt16[] word;
        [System.Runtime.Serialization.DataMember]
        public Int16[] AI;
        [System.Runtime.Serialization.DataMember]
        public UInt16[] type;
        [System.Runtime.Serialization.DataMember]
        public string recogStrokes;

        /// <summary>
        /// The ink of this result: the strokes of recogStrokes (a StrokeResult in JSON, each
        /// stroke's pts "x,y,x,y,..."), each stroke followed by a point whose x is
        /// PPCommon.PP_PENUP_X. No ink gives an empty array.
        /// </summary>
        public PTTYPE[] GetPTTYPEArray()
        {
            System.Collections.Generic.List<PTTYPE> points = new System.Collections.Generic.List<PTTYPE>();
            StrokeResult strokeResult = String.IsNullOrEmpty(recogStrokes) ? null : JSONHelper.DeserializeFromJson<StrokeResult>(recogStrokes);
            if (strokeResult != null && strokeResult.strokes != null)
            {
                foreach (OneStroke stroke in strokeResult.strokes)
                {
                    string[] values = (stroke.pts ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    // Entries are read in pairs, so an odd trailing value is ignored: "1,2,3"
                    // gives the single point (1,2).
                    for (int i = 0; i + 1 < values.Length; i += 2)
                    {
                        // A non-numeric entry throws FormatException, and nothing here catches it.
                        points.Add(new PTTYPE(double.Parse(values[i]), double.Parse(values[i + 1])));
                    }
                    // The pen-up marker is added even for a stroke with no points.
                    points.Add(new PTTYPE(PPCommon.PP_PENUP_X, 0));
                }
            }
            return points.ToArray();
        }
    }

    [System.Runtime.Serialization.DataContract]
    public class RecogResultStructEx
    {
        [System.Runtime.Serialization.DataMember]
        public Int16 counter;
        [System.Runtime.Serialization.DataMember]
        public WordRecogResult[] RecogResults;
    }

    internal class UISizeLevelToRectSizeConverter
        : IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Double iUISizeLevel = (Double)value;
            // Zero or a negative level falls back to a fixed size of 30.5.
            if (iUISizeLevel <= 0.0)
                return 30.5;

            // The result is truncated to a whole number before it goes back as a Double: a level
            // of 400 gives 34.6, which becomes 34.
            return (Double)(int)(iUISizeLevel * 0.0865);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return parameter;
        }

        #endregion
    }
}
