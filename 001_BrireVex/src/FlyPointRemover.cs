/*
 * Screens out stray pen points ("fly points") while a stroke is drawn, keeping the points of the
 * current stroke in one static list shared by every call, so only one stroke is tracked at a time.
 * CallOnPenDown clears the list and seeds it with the first point, CallOnPenMove appends each new
 * point and may remove it again, and CallOnPenUp empties the list. On every move past six points,
 * all segments are re-measured with Direction64 (a 0..63 direction code) and PointsLength (an
 * integer length estimate). A typical segment length is derived from segments that run roughly
 * parallel to a neighbour, and the newest segment is rejected when it is much longer than that,
 * either alone or together with a sharp turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace BrireVex
{
    class FlyPointRemover
    {
        /// <summary>
        /// Holds only the points that were kept, because a rejected point is removed at once; later
        /// segments are therefore measured from the last kept point.
        /// </summary>
        private static List<Point> mLsStroke = new List<Point>();

        /// <summary>
        /// Entry i describes the segment that ends at point i: dir is its 0..63 direction code and
        /// len its estimated length; entry 0 has no segment and holds -1 in both fields.
        /// </summary>
        internal class POINT_DIR_LEN_INFO
        {
            public short dir;
            public short len;
        } 

        /// <summary>
        /// Each constant's name carries its value; the 150 also serves as the fixed-point scale of
        /// the slope ratio inside Direction64.
        /// </summary>
        private const short THRESHOLD_LENGTH_10 = 10;
        private const short THRESHOLD_LENGTH_16 = 16;
        private const short THRESHOLD_LENGTH_50 = 50;
        private const short THRESHOLD_LENGTH_150 = 150;
        private const short THRESHOLD_LENGTH_200 = 200;
        private const short THRESHOLD_LENGTH_250 = 250;
        private const short THRESHOLD_LENGTH_300 = 300;
        private const short THRESHOLD_LENGTH_360 = 360;
        private const short THRESHOLD_LENGTH_400 = 400;
        private const short EXTRAPOLATION_LENGTH_4 = 4;
        private const short EXTRAPOLATION_LENGTH_8 = 8;
        private const short THRESHOLD_DIR_8 = 8;
        private const short THRESHOLD_DIR_12 = 12;

        /// <summary>
        /// Starts a new stroke; the list is recreated if it was null and is always left holding
        /// just this point.
        /// </summary>
        public static void CallOnPenDown(Point pt)
        {
            if (mLsStroke == null)
            {
                mLsStroke = new List<Point>();
            }
            mLsStroke.Clear();
            mLsStroke.Add(pt);
        }

        /// <summary>
        /// Returns the circular distance between two direction codes on the 64-step circle, in the
        /// range 0..32; for example 2 and 62 give |2-62| = 60, which is over 32, so the result is
        /// 64-60 = 4.
        /// </summary>
        private static int dif_dir(short dir1, short dir2)
        {
            int krn_dif_dir;

            krn_dif_dir = Math.Abs(dir1 - dir2);
            if (krn_dif_dir > 32)
            {
                krn_dif_dir = 64 - krn_dif_dir;
            }
            
            return krn_dif_dir;
        }

        /// <summary>
        /// Returns true when the new point is judged a stray and has been taken out of the stroke,
        /// false when it is kept; every call rebuilds the segment data for the whole stroke from
        /// scratch.
        /// </summary>
        public static bool CallOnPenMove(Point pt)
        {
            MyTracer.WriteLine("CallOnPenMove pt.x=" + pt.X.ToString() + ", pt.y=" + pt.Y.ToString());

            mLsStroke.Add(pt);

            // point_info 처리 시작
	        if (mLsStroke.Count <= 6)
            {
                // Six or fewer points (the start plus up to five moves) give too little history
                // for an average, so these points are always kept.
                return false;
            }
            int point_count = mLsStroke.Count;
            short pass1_flag = 0;

            POINT_DIR_LEN_INFO[] pdlInfos = new POINT_DIR_LEN_INFO[point_count];
            int sum = 0;
            int tmp = 0;
            int sum1 = 0;
            short count1 = 0;

            MyTracer.WriteLine("CallOnPenMove .... 1");
            MyTracer.WriteLine("point_count .... " + point_count.ToString());
            for ( short i =0; i < point_count; i++ )
            {
                MyTracer.WriteLine("i=" + i.ToString());
                pdlInfos[i] = new POINT_DIR_LEN_INFO();
            	if ( i == 0 )
	            {
                    pdlInfos[i].dir = -1;
                    pdlInfos[i].len = -1;
	            }
                else
                {
                    // The else branch is only reached for i >= 1, so both values describe the
                    // segment from point i-1 to point i.
                    pdlInfos[i].dir = (short)(i > 0 ? Direction64((short)mLsStroke[i - 1].X, (short)mLsStroke[i - 1].Y, (short)mLsStroke[i].X, (short)mLsStroke[i].Y) : -1);
                    pdlInfos[i].len = (short)(i > 0 ? PointsLength((short)mLsStroke[i - 1].X, (short)mLsStroke[i - 1].Y, (short)mLsStroke[i].X, (short)mLsStroke[i].Y) : -1);
	            }
            
            }
            MyTracer.WriteLine("CallOnPenMove .... 2");
            // First pass: mean length over "smooth" segments, those whose direction is within 8
            // steps of the previous segment, or for segment 1, of the next one; integer division
            // truncates.
            for ( short i = 1; i < point_count; i++ )
            {
                if ( (i==1 && i+1 < point_count
				    && dif_dir(pdlInfos[i].dir,pdlInfos[i+1].dir)<= THRESHOLD_DIR_8)
				    || (i > 1 
                    && dif_dir(pdlInfos[i].dir, pdlInfos[i-1].dir)<= THRESHOLD_DIR_8))
                {
                    sum += pdlInfos[i].len;
                    tmp++;
                }
            }
            MyTracer.WriteLine("CallOnPenMove .... 3");
            // If no segment is smooth, tmp stays 0, sum stays 0 and the refining pass below is
            // skipped.
            if ( tmp > 0)
            {
                sum /= tmp;
            }
            
            short threshold_len;
            if ( sum > 0)
            {
                // A segment is treated as an outlier when len*10 >= 16*mean; with a mean of 10 the
                // threshold is 160, so only smooth segments shorter than 16 enter the second
                // average.
                threshold_len = (short)(Math.Max (sum<<4, THRESHOLD_LENGTH_16));
                for ( short i = 1; i < point_count; i++ )
                {
                    if ( pdlInfos[i].len*10 <  threshold_len )
				    {
                        if ( ( i==1 && i+1 < point_count 
					    && dif_dir(pdlInfos[i].dir, pdlInfos[i+1].dir)<= THRESHOLD_DIR_8 )  
					    || (i > 1 
                        && dif_dir(pdlInfos[i].dir, pdlInfos[i-1].dir)<= THRESHOLD_DIR_8)) 
					    {
                            sum1 += pdlInfos[i].len;
                            count1++;
					    }
                    }
                }
                // With no qualifying segment sum1 stays 0, which makes the thresholds below fall
                // to their minimums.
                if (count1 > 0)
                {
                    sum1 /= count1;
                }
            }
            MyTracer.WriteLine("CallOnPenMove .... 4");

            // Final limits: threshold_len = max(1.5 × refined mean, 16) and threshold_len1 = min(5
            // × threshold_len, 150); for example a refined mean of 20 gives 30 and 150, while a
            // mean of 8 gives 16 and 80.
            threshold_len = (short)(Math.Max (((int)sum1)*3/2, THRESHOLD_LENGTH_16));
            short threshold_len1 = (short)Math.Min (threshold_len*5, THRESHOLD_LENGTH_150);

            MyTracer.WriteLine("ThresholdLen = " + threshold_len.ToString() + ", ThresholdLen1 = " + threshold_len1.ToString());
            
            // The loop runs once, for the last index only, so only the newly added segment is
            // judged.
            for ( int i = point_count-1; i < point_count; i++ )
            {
                pass1_flag = 0;
                // A long segment (over threshold_len) counts as a stray when it turns more than 10
                // direction steps away from the segment before it; i > 1 always holds here because
                // the stroke has more than six points.
                if (pdlInfos[i].len > threshold_len
				    && i > 1 
                    && dif_dir(pdlInfos[i].dir,pdlInfos[i-1].dir) > 10 )
                {
                    pass1_flag = 1;
                }
                else 
                    if (pdlInfos[i].len > threshold_len
				    && (i > 0 && i+1 < point_count
				    && dif_dir(pdlInfos[i].dir,pdlInfos[i+1].dir) > 10))
                {
                    pass1_flag = 1;
                }
                else if (pdlInfos[i].len > threshold_len1)
                {
                    // A very long segment (over threshold_len1, at most 150) is a stray whatever
                    // its direction.
                    pass1_flag = 1;
                }
                if (pass1_flag == 1)
                {
                    // The point just added, the last one, is dropped.
                    mLsStroke.RemoveAt(mLsStroke.Count - 1);
                    return true;
                }
            }

            return false;


        }

        /// <summary>
        /// Ends the stroke; the point passed in is not used, and the next stroke is seeded by
        /// CallOnPenDown.
        /// </summary>
        public static void CallOnPenUp(Point pt)
        {
            if (mLsStroke.Count > 0)
            {
                mLsStroke.Clear();
            }
        }

        // 64cp direction code
        private static short Direction64(short point1_x, short point1_y,
                                 short point2_x, short point2_y) 
        {
            // Code 0 points right (+x), 16 up, 32 left and 48 down in screen terms, so one step is
            // 360/64 = 5.625 degrees; two equal points also return 48.
            MyTracer.WriteLine("Direction64 " + point1_x.ToString() + ", " + point1_y.ToString() + ", "
                + point2_x.ToString() + ", " + point2_y.ToString());
            short x_dif;
            short y_dif;
            short ratio_y_x;
            short dir;
            short direct;

            dir = (short)0;
            direct = (short)150;
            x_dif = (short)(point2_x - point1_x);
            // The y difference is taken as first minus second so that upward motion on screen,
            // where y shrinks, counts as positive.
            y_dif = (short)(point1_y - point2_y);

            // Both deltas are halved together until each lies within ±200; this keeps the ratio
            // roughly unchanged and bounds 150*y/x at 30000 so it fits in a short.
            while (x_dif > THRESHOLD_LENGTH_200 || x_dif < -THRESHOLD_LENGTH_200
                || y_dif > THRESHOLD_LENGTH_200 || y_dif < -THRESHOLD_LENGTH_200)
            {
                x_dif >>= 1;
                y_dif >>= 1;
            }

            // calculate direction
            if (x_dif == 0 && y_dif == 0)
            {
                // Identical points have no direction; they get the "down" code 48.
                dir = 48;
            }
            else if (x_dif != 0 && y_dif != 0)
            {
                // The ratio is 150 × tan of the angle from the x axis; it is positive when both
                // deltas share a sign (up-right or down-left) and negative otherwise.
                ratio_y_x = (short)(y_dif * direct / x_dif);

                // The quadrant is recorded because the ratio alone cannot tell a direction from
                // its opposite: 1 is up-right, 2 up-left, 3 down-left, 4 down-right.
                short areaX;
                if (x_dif > 0)
                {
                    if (y_dif > 0)
                    {
                        areaX = 1;
                    }
                    else
                    {
                        areaX = 4;
                    }
                }
                else
                {
                    if (y_dif > 0)
                    {
                        areaX = 2;
                    }
                    else
                    {
                        areaX = 3;
                    }
                }

                // Ratios above 150 mean steeper than 45 degrees, giving codes 8..16; each
                // threshold is 150 × tan of a half-step angle, so the nearest code is chosen (3053
                // ≈ 150·tan 87.19°, the boundary between 15 and 16).
                if (ratio_y_x > THRESHOLD_LENGTH_150)
                {
                    if (ratio_y_x >= 3053)
                    {
                        dir = 16;
                    }
                    else if (ratio_y_x >= 1011)
                    {
                        dir = 15;
                    }
                    else if (ratio_y_x >= 599)
                    {
                        dir = 14;
                    }
                    else if (ratio_y_x >= 419)
                    {
                        dir = 13;
                    }
                    else if (ratio_y_x >= 317)
                    {
                        dir = 12;
                    }
                    else if (ratio_y_x >= 250)
                    {
                        dir = 11;
                    }
                    else if (ratio_y_x >= 202)
                    {
                        dir = 10;
                    }
                    else if (ratio_y_x >= 165)
                    {
                        dir = 9;
                    }
                    else
                    {
                        dir = 8;
                    }
                }
                else if (ratio_y_x > 0)
                {
                    // Slopes of 45 degrees or less give codes 0..8, again split at half-step
                    // angles (136 ≈ 150·tan 42.19°, halfway between steps 7 and 8).
                    if (ratio_y_x >= 136)
                    {
                        dir = 8;
                    }
                    else if (ratio_y_x >= 111)
                    {
                        dir = 7;
                    }
                    else if (ratio_y_x >= 90)
                    {
                        dir = 6;
                    }
                    else if (ratio_y_x >= 71)
                    {
                        dir = 5;
                    }
                    else if (ratio_y_x >= 54)
                    {
                        dir = 4;
                    }
                    else if (ratio_y_x >= 38)
                    {
                        dir = 3;
                    }
                    else if (ratio_y_x >= 22)
                    {
                        dir = 2;
                    }
                    else if (ratio_y_x >= 7)
                    {
                        dir = 1;
                    }
                    else
                    {
                        dir = 0;
                    }
                }
                else
                {
                    // Negative ratios are mapped as if the motion were down-right, giving codes
                    // 56..63 or 48..56, or 0 for a nearly flat segment.
                    if (ratio_y_x <= -THRESHOLD_LENGTH_150)
                    {
                        if (ratio_y_x <= -3053)
                        {
                            dir = 48;
                        }
                        else if (ratio_y_x <= -1011)
                        {
                            dir = 49;
                        }
                        else if (ratio_y_x <= -599)
                        {
                            dir = 50;
                        }
                        else if (ratio_y_x <= -419)
                        {
                            dir = 51;
                        }
                        else if (ratio_y_x <= -317)
                        {
                            dir = 52;
                        }
                        else if (ratio_y_x <= -250)
                        {
                            dir = 53;
                        }
                        else if (ratio_y_x <= -202)
                        {
                            dir = 54;
                        }
                        else if (ratio_y_x <= -165)
                        {
                            dir = 55;
                        }
                        else
                        {
                            dir = 56;
                        }
                    }
                    else if (ratio_y_x <= -136)
                    {
                        dir = 64 - 8;
                    }
                    else if (ratio_y_x <= -111)
                    {
                        dir = 64 - 7;
                    }
                    else if (ratio_y_x <= -90)
                    {
                        dir = 64 - 6;
                    }
                    else if (ratio_y_x <= -71)
                    {
                        dir = 64 - 5;
                    }
                    else if (ratio_y_x <= -54)
                    {
                        dir = 64 - 4;
                    }
                    else if (ratio_y_x <= -38)
                    {
                        dir = 64 - 3;
                    }
                    else if (ratio_y_x <= -22)
                    {
                        dir = 64 - 2;
                    }
                    else if (ratio_y_x <= -7)
                    {
                        dir = 64 - 1;
                    }
                    else
                    {
                        dir = 0;
                    }
                }

                // For the two left-hand quadrants the table gave the opposite direction, so half a
                // turn is added; for example dx=-10, dy=10 gives ratio -150, hence 56, then 56-32
                // = 24 (up-left), while dx=-10, dy=-10 gives 8+32 = 40 (down-left).
                if (areaX == 2 || areaX == 3)
                {
                    if (dir <= 32)
                    {
                        dir += 32;
                    }
                    else
                    {
                        dir -= 32;
                    }
                }
            } // if (x_dif != 0 && y_dif != 0)
            else
            {
                // Axis-aligned cases; dx and dy cannot both be zero here because that case is
                // handled first.
                if (x_dif == 0)
                {
                    if (y_dif > 0)
                    {
                        dir = 16;
                    }
                    else
                    {
                        dir = (short)48;
                    }
                }
                if (y_dif == 0)
                {
                    if (x_dif > 0)
                    {
                        dir = 0;
                    }
                    else
                    {
                        dir = 32;
                    }
                }
            }
            // The returned code is always in 0..63.
            return dir;
        }

        // approximate distance between two points
        private static ushort PointsLength(short point1_x, short point1_y, short point2_x, short point2_y)
        {
            // Estimates sqrt(dx²+dy²) without a square root: the longer side is scaled by a factor
            // looked up from the ratio of the shorter side to the longer, interpolated between
            // table entries that are 0.1 apart in that ratio.
            ushort x_dif, y_dif, length_square, ratio, ratio_integer, ratio_float, len;
            short[] ratio_table = {100, 101, 102, 104, 108, 112, 117, 122, 128, 135, 141, 141}; // real value * 100

            x_dif = (ushort)(point1_x >= point2_x ? point1_x - point2_x : point2_x - point1_x);
            y_dif = (ushort)(point1_y >= point2_y ? point1_y - point2_y : point2_y - point1_y);

            // After the swap x_dif is the longer side, so the ratio below is at most 100.
            if (x_dif < y_dif)
            {
                ushort p = x_dif;
                x_dif = y_dif;
                y_dif = p;
            }

            // 2 pixels is meanless. 1 pixel distance approximates dist client's distance
            if ( x_dif <= 2 )
            {
                // For spans of 2 or less the longer side is returned as the length.
                return x_dif;
            }

            // the ratio of the longer side and the shorter side
            ratio = (ushort)((y_dif * 100 + (x_dif >> 1)) / x_dif);

            // if the shorter side is negligible, estimate the length as x_dif
            if ( ratio <= THRESHOLD_LENGTH_10 )
            {
                // A shorter side of at most a tenth of the longer one changes the length by about
                // 0.5 percent or less, so the longer side is used unchanged.
                return x_dif;
            }

            // The ratio is 100 × short/long, rounded; its tens digit selects the table entry and
            // its units digit is the interpolation weight; for example 5/10 gives ratio 50, that
            // is index 5 with weight 0.
            ratio_integer = (ushort)(ratio / 10);
            ratio_float = (ushort)(ratio - ratio_integer * 10);

            // because the table only contains to 1.41, so it needs special treatment in the upper bound
            if ( ratio_integer == 10)
            {
                len = 141;
            }
            else
            {
                // Linear interpolation between neighbouring entries, rounded; with dx=10 and dy=5
                // this gives len = (112*10+5)/10 = 112 and a result of (10*112+50)/100 = 11,
                // against a true value of about 11.18.
                len = (ushort)((ratio_table[ratio_integer] * (10 - ratio_float) + ratio_table[ratio_integer + 1] * ratio_float + 5) / 10);
            }

            // >> 7 / 128 is erroneous, thereby using 100
            return (ushort)((x_dif*len + 50)/100);
        }
    }
}
