/*
 * Compares a stored page size, given as whole-number height and width, with a measured size in
 * doubles, and accepts the measured size in either orientation. IsSame requires each side to match
 * within 0.001. IsSameEnough and FindTolerance instead work with percentage differences measured
 * against the measured value.
 */
using System;

namespace Telsavia.RevitTaskPlugins
{
    public static class PDFSize
    {
        /// <summary>
        /// Swapping the pair allows for portrait and landscape: a stored 210 by 297 matches a
        /// measured 297.0 by 210.0 through the second pair of tests.
        /// </summary>
        public static bool IsSame( int sizeH, int sizeW, double newH, double newW)
        {
            if ((Math.Abs(sizeH - newH) < 0.001 && Math.Abs(sizeW - newW) < 0.001)
                || (Math.Abs(sizeW - newH) < 0.001 && Math.Abs(sizeH - newW) < 0.001))
            {
                return true;
            }
            return false;
        }

        public static double IsSameEnough(int sizeH, int sizeW, double newH, double newW, double sizeTol)
        {
            Func<double, double, double, double > getDiff = new Func<double, double, double, double>((n1, n2, percentage) =>
            {
                if ( Math.Abs( n2) < 0.01) // dividing by 0
                {
                    return -1.0;
                }

                var diff = Math.Abs(n2 - n1);
                if( diff < 0.001)
                {
                    // An exact match would give 0 percent, which the callers' greater-than-zero
                    // tests would treat as a failure; raising the difference to 0.001 keeps a
                    // match positive.
                    diff = 0.001;
                }

                // For example, stored 100 and measured 101 give 1 / 101 * 100, about 0.99 percent,
                // which is returned when sizeTol is above that and gives -1 otherwise.
                var per = Math.Abs( diff / n2) * 100;


                if (percentage > per)
                {
                    return per;
                }
                return -1.0;
            } );

                       
            if ( getDiff( sizeH, newH, sizeTol) > 0.0 && getDiff( sizeW, newW, sizeTol) > 0)
            {
                return getDiff(sizeH, newH, sizeTol) +  getDiff(sizeW, newW, sizeTol) / 2 ;
            }
            else if (getDiff(sizeH, newW, sizeTol) > 0.0 && getDiff(sizeW, newH, sizeTol) > 0)
            {
                return getDiff(sizeH, newW, sizeTol) + getDiff(sizeW, newH, sizeTol) / 2;
            }
            return -1.0;
        }

        public static double FindTolerance(int sizeH, int sizeW, double newH, double newW, double sizeTol)
        {
            Func<double, double, double> getDiff = new Func<double, double,  double>((n1, n2) =>
            {
                if (Math.Abs(n2) < 0.01) // dividing by 0
                {
                    return 0;
                }

                var diff = Math.Abs(n2 - n1);
                if (diff < 0.001)
                {
                    return  0.001;
                }

                var per = (diff / n2) * 100;

                    return per;
                
            });

            var diff1 = getDiff(sizeH, newH) + getDiff(sizeW, newW) / 2;
            var diff2 = getDiff(sizeH, newW) + getDiff(sizeW, newH) / 2;
            return diff1 > diff2 ? diff2 : diff1;
            
        }
    }
}
