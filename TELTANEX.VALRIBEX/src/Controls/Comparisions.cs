namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// The comparisons a logic rule can apply between a parameter value and its threshold, each
    /// with the signature of the Operator delegate (value1 is the value, value2 the threshold).
    /// Equality is exact, with no tolerance.
    /// </summary>
    public class Comparisions
    {
        public bool GreaterThan(double value1, double value2)
        {
            return value1 > value2;
        }

        public bool LessThan(double value1, double value2)
        {
            return value1 < value2;
        }

        public bool GreaterThanOrEqualTo(double value1, double value2)
        {
            return value1 >= value2;
        }

        public bool LessThanOrEqualTo(double value1, double value2)
        {
            return value1 <= value2;
        }

        public bool EqualTo(double value1, double value2)
        {
            return value1 == value2;
        }

        public bool NotEqualTo(double value1, double value2)
        {
            return value1 != value2;
        }
    }
}
