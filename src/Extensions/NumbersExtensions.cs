using System.Globalization;


namespace Extensions
{

    /// <summary>
    /// Provides extension methods for numeric types.
    /// </summary>
    public static class NumbersExtensions
    {


        /// <summary>
        /// Returns true if the integer is not zero.
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static bool ToBool(this int number)
        {

            // Any non-zero value is true, negatives included. For example, -3 gives true.
            if(number == 0)
            {
                return false;
            }

            return true;

        } //ToBool

        /// <summary>
        /// Returns true if the integer is even.
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static bool IsEven(this int number) => number % 2 == 0;

        #region Rounding
        /// <summary>
        /// Returns the number rounded to a full number.
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static int RoundToInt(this float number) => (int)System.Math.Round((double)number);

        /// <summary>
        /// Always rounds the number up by returning the smallest int greater than or equal to the specified value.
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static int CeilToInt(this float number) => (int)System.Math.Ceiling(number);


        /// <summary>
        /// Always rounds the number down by returning the largest int equal to the specified value.
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static int FloorToInt(this float number) => (int)System.Math.Floor(number);

        /// <summary>
        /// Truncates the decimal places from a number.
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static int TruncToInt(this float number) => (int)System.Math.Truncate(number);


        /// <summary>
        /// Returns the number rounded to a full number.
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static int RoundToInt(this double number) => (int)System.Math.Round(number);

        /// <summary>
        /// Always rounds the number up by returning the smallest int greater than or equal to the specified value.
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static int CeilToInt(this double number) => (int)System.Math.Ceiling(number);


        /// <summary>
        /// Always rounds the number down by returning the largest int equal to the specified value.
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static int FloorToInt(this double number) => (int)System.Math.Floor(number);

        /// <summary>
        /// Truncates the decimal places from a number.
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static int TruncToInt(this double number) => (int)System.Math.Truncate(number);




        /// <summary>
        /// Returns the number rounded to a full number.
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static long RoundToLong(this float number) => (long)System.Math.Round((double)number);

        /// <summary>
        /// Always rounds the number up by returning the smallest long greater than or equal to the specified value.
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static long CeilToLong(this float number) => (long)System.Math.Ceiling(number);


        /// <summary>
        /// Always rounds the number down by returning the largest long equal to the specified value.
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static long FloorToLong(this float number) => (long)System.Math.Floor(number);

        /// <summary>
        /// Truncates the decimal places from a number.
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static long TruncToLong(this float number) => (long)System.Math.Truncate(number);


        /// <summary>
        /// Returns the number rounded to a full number.
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static long RoundToLong(this double number) => (long)System.Math.Round(number);

        /// <summary>
        /// Always rounds the number up by returning the smallest long greater than or equal to the specified value.
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static long CeilToLong(this double number) => (long)System.Math.Ceiling(number);


        /// <summary>
        /// Always rounds the number down by returning the largest long equal to the specified value.
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static long FloorToLong(this double number) => (long)System.Math.Floor(number);

        /// <summary>
        /// Truncates the decimal places from a number.
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static long TruncToLong(this double number) => (long)System.Math.Truncate(number);


        #endregion


        #region Absolute Value


        /// <summary>
        /// Returns the absolute value of the int number.
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static int ToAbs(this int number) => System.Math.Abs(number);

        /// <summary>
        /// Returns the absolute value of the long number.
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static long ToAbs(this long number) => System.Math.Abs(number);

        /// <summary>
        /// Returns the absolute value of the float number.
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static float ToAbs(this float number) => System.Math.Abs(number);

        /// <summary>
        /// Returns the absolute value of the double number.
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static double ToAbs(this double number) => System.Math.Abs(number);


        #endregion


        #region Decimal Places

        /// <summary>
        /// Returns the amount of decimal places of the input float,<br/>
        /// while ignoring trailing zeros at the end of the decimal portion.
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static int GetDecimalPlaces(this float number)
        {
            // InvariantCulture fixes the separator to '.', which the search below relies on. With
            // the current culture, a locale that writes ',' would make every value count as 0.
            string text = number.ToString(CultureInfo.InvariantCulture);
            // An ordinal search keeps the match on '.' independent of culture rules.
            int pos = text.IndexOf(".", System.StringComparison.Ordinal);
            // Whole numbers print without a separator, so they count as 0 places. For example, 3f
            // prints as "3".
            if (pos == -1)
            {
                return 0;
            }

            // This counts the digits that ToString emits, and trailing zeros are not emitted. For
            // example, 1.50f prints "1.5" and gives 1. The stored value decides the digits, not
            // the literal as typed.
            return text.Substring(pos + 1).Length;
        }

        /// <summary>
        /// Returns the amount of decimal places of the input double,<br/>
        /// while ignoring trailing zeros at the end of the decimal portion.
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static int GetDecimalPlaces(this double number)
        {
            // These are the same steps as the float overload, applied to the double's own string
            // form.
            string text = number.ToString(CultureInfo.InvariantCulture);
            int pos = text.IndexOf(".", System.StringComparison.Ordinal);
            if (pos == -1)
            {
                return 0;
            }

            // For example, 2.125 prints "2.125", so pos is 1 and the remaining "125" gives 3.
            return text.Substring(pos + 1).Length;
        }


        /// <summary>
        /// Returns true if the number has a decimal pass.<br/>
        /// Suggested use for debugging purposes.
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static bool HasDecimalPlaces(this float number) => number % 1 != 0;

        /// <summary>
        /// Returns true if the number has a decimal pass.<br/>
        /// Suggested use for debugging purposes.
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static bool HasDecimalPlaces(this double number) => number % 1 != 0; 


        #endregion


        /// <summary>
        /// Returns the sign of the input integer.
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static char? GetSignChar(this int number, bool includeNegative = true)
        {
            // Only a positive number always gives '+'.
            if (number > 0)
            {
                return '+';
            }
            else if (includeNegative && number < 0)
            {
                return '-';
            }

            // Zero always reaches here, as does a negative number when includeNegative is false,
            // so callers must handle a null result.
            return null;
        }

    } //NumbersExtensions
} //Namespace
