/*
 * Length2 is a fixed-point length that stores each value as a whole count of ten-thousandths in a
 * long. Constructors and implicit conversions from float and double scale by 10000 and truncate
 * toward zero, and conversions back to float and double divide by the same scale. Equality,
 * ordering and arithmetic all compare or combine the raw counts directly. ToString turns the raw
 * count back into a decimal string with at most four fractional digits and no trailing zeros.
 */
using System.Text;


// ReSharper disable once CheckNamespace
namespace Units
{
    // ReSharper disable once InconsistentNaming
    internal partial struct Length2
    {
        /// <summary>
        /// Holds the length in units of 1/Scale, so 1.5 is stored as 15000.
        /// </summary>
        private long rawValue;

        private const long Scale = 10000L;

        /// <param name="value"></param>
        public Length2( float value )
        {
            // The cast truncates toward zero, so 1.23456f becomes 12345.6 and then 12345, which is
            // 1.2345.
            rawValue = ( long ) (value * Scale);
        }

        /// <param name="i"></param>
        internal Length2( long i )
        {
            rawValue = i;
        }

        [System.Reflection.Obfuscation( Exclude = true )]
        public override bool Equals( object value )
        {
            // Unboxing a null or a boxed value of another type throws, and the catch turns either
            // case into false.
            try
            {
                return ( ( Length2 ) value ).rawValue == rawValue;
            }
            catch
            {
                return false;
            }
        }

        [System.Reflection.Obfuscation( Exclude = true )]
        public override string ToString()
        {
            // Integer division truncates toward zero, so the whole part and the remainder share
            // rawValue's sign: -15000 gives "-1" and -5000.
            var s = ( rawValue / Scale ).ToString();
            var i = ( int ) (rawValue % Scale);

            if ( i == 0 )
            {
                return s;
            }

            // A negative remainder is made positive for digit output. The minus sign is added only
            // when the whole part printed as "0": -5000 gives "-0", while -15000 already reads
            // "-1".
            if ( i < 0 )
            {
                i = -i;
                if ( rawValue > -Scale )
                    s = "-" + s;
            }

            // ReSharper disable once PossibleNullReferenceException
            var sb = new StringBuilder( s, s.Length + 5 );
            // Four fractional digits are written from the thousands place down, and the method
            // returns once the rest is zero. For 12500, i is 2500, which writes '2', leaves 500,
            // writes '5', and stops at "1.25".
            sb.Append( '.' );
            // Adding 48, the character code of '0', turns a digit from 0 to 9 into its character.
            sb.Append( ( char ) (48 + i / 1000) );
            i %= 1000;
            if ( i == 0 )
            {
                return sb.ToString();
            }
            sb.Append( ( char ) (48 + i / 100) );
            i %= 100;
            if ( i == 0 )
            {
                return sb.ToString();
            }
            sb.Append( ( char ) (48 + i / 10) );
            i %= 10;
            if ( i == 0 )
            {
                return sb.ToString();
            }
            sb.Append( ( char ) (48 + i) );
            return sb.ToString();
        }

        [System.Reflection.Obfuscation( Exclude = true )]
        public override int GetHashCode()
        {
            // This hashes the same raw count that Equals and == compare, so equal lengths give
            // equal hashes.
            return rawValue.GetHashCode();
        }

        private static readonly Length2 zero = new Length2( 0L );
        private static readonly Length2 maxValue = new Length2( long.MaxValue );
        private static readonly Length2 minValue = new Length2( long.MinValue );

        public static Length2 Zero => zero;

        public static Length2 MaxValue => maxValue;

        public static Length2 MinValue => minValue;

        /// <param name="x"></param>
        /// <param name="y"></param>
        public static bool operator ==( Length2 x, Length2 y )
        {
            return x.rawValue == y.rawValue;
        }

        /// <param name="x"></param>
        /// <param name="y"></param>
        public static bool operator !=( Length2 x, Length2 y )
        {
            return x.rawValue != y.rawValue;
        }

        /// <param name="x"></param>
        /// <param name="y"></param>
        public static Length2 operator +( Length2 x, Length2 y )
        {
            return new Length2( x.rawValue + y.rawValue );
        }

        /// <param name="x"></param>
        /// <param name="y"></param>
        public static Length2 operator -( Length2 x, Length2 y )
        {
            return new Length2( x.rawValue - y.rawValue );
        }

        /// <param name="x"></param>
        public static Length2 operator -( Length2 x )
        {
            return new Length2( -x.rawValue );
        }

        /// <param name="x"></param>
        public static Length2 operator ++( Length2 x )
        {
            // This adds one whole unit, not one raw step, so 2.5 becomes 3.5.
            x.rawValue += Scale;
            return new Length2( x.rawValue );
        }

        /// <param name="x"></param>
        /// <param name="y"></param>
        public static Length2 operator *( Length2 x, int y )
        {
            // Multiplying the raw count by a plain integer scales the length, so 1.5 * 3 gives
            // 45000, which is 4.5.
            return new Length2( x.rawValue * y );
        }



        /// <param name="x"></param>
        /// <param name="y"></param>
        public static Length2 operator /( Length2 x, int y )
        {
            // Long division truncates toward zero, so 0.0001 / 2 gives 0. Dividing by zero throws
            // DivideByZeroException.
            return new Length2( x.rawValue / y );
        }


        /// <param name="x"></param>
        /// <param name="y"></param>
        public static bool operator <( Length2 x, Length2 y )
        {
            return x.rawValue < y.rawValue;
        }

        /// <param name="x"></param>
        /// <param name="y"></param>
        public static bool operator >( Length2 x, Length2 y )
        {
            return x.rawValue > y.rawValue;
        }

        /// <param name="x"></param>
        /// <param name="y"></param>
        public static bool operator <=( Length2 x, Length2 y )
        {
            return x.rawValue <= y.rawValue;
        }

        /// <param name="x"></param>
        /// <param name="y"></param>
        public static bool operator >=( Length2 x, Length2 y )
        {
            return x.rawValue >= y.rawValue;
        }

        /// <param name="x"></param>
        public static implicit operator Length2( float x )
        {
            // This truncates the same way as the float constructor, so a float converts to a
            // Length2 without a cast.
            return new Length2( ( long ) (x * Scale) );
        }

        /// <param name="x"></param>
        public static implicit operator Length2( double x )
        {
            return new Length2( ( long ) (x * Scale) );
        }

        /// <param name="x"></param>
        public static implicit operator float( Length2 x )
        {
            // This divides by Scale, so 15000 converts back to 1.5f.
            return x.rawValue / ( float ) Scale;
        }

        /// <param name="x"></param>
        public static implicit operator double( Length2 x )
        {
            return x.rawValue / ( double ) Scale;
        }




    }
}
