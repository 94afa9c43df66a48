/*
 * Converts a numeric string to a double. It does not use culture settings: '.' and ',' are both
 * separators, and only the last one marks the decimal point.
 */
namespace TELTANEX.VALRIBEX.Components
{
    /// <summary>
    /// 数字解析
    /// </summary>
    public class Localization
    {
        /// <summary>
        /// Parses an un local string.
        /// </summary>
        /// <param name="str">The 字符串.</param>
        /// <returns></returns>
        public static double ParseUnLocalString(string str)
        {
            int pointcount = 0;
            foreach (char c in str)
            {
                if (c == '.' || c == ',')
                    pointcount++;
            }

            double sum = 0;
            double factor = 1;
            int currPointCount = 0;
            bool negative = false;
            // Any '-' anywhere in the string makes the result negative. An empty string returns 0.
            foreach (char c in str)
            {
                if (c == '.' || c== ',')
                {
                    currPointCount++;
                    continue;
                }
                if (c == '-')
                {
                    negative = true;
                    continue;
                }
                double digit = c - '0';
                // Digits before the last separator build the integer part, and digits after it add
                // tenths, hundredths and so on. For example, "1.234,5" has two separators and
                // gives 1234.5, while "1,234" has one and gives 1.234.
                if (pointcount == 0 || currPointCount < pointcount)
                {
                    sum = sum * 10 + digit;
                }
                else
                {
                    factor *= 10;
                    sum += digit / factor;
                }
            }
            return negative ? -sum : sum;
        }
    }
}
