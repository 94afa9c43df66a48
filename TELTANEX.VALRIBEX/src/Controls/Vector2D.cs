namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// An offset in two dimensions, such as how far a layout moves one element. The parts are
    /// doubles; callers round or truncate when they apply them to pixel positions.
    /// </summary>
    public struct Vector2D
    {
        private double _x;
        private double _y;

        public Vector2D(double x, double y)
        {
            _x = x;
            _y = y;
        }

        public double X
        {
            get { return _x; }
        }

        public double Y
        {
            get { return _y; }
        }
    }
}
