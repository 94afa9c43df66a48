using System.Collections.Generic;
using System.Drawing;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Works out how far each element of a selection moves to align, space or line up the
    /// elements along one axis. The result is an offset per element, which ISupportLayout.Move
    /// applies. T is the location type; the designer uses Point.
    /// </summary>
    public static class LayoutHelper<T>
    {
        /// <summary>
        /// Gives the point of an element that is lined up (an edge or the centre, relative to the
        /// element's location), or its extent along the axis.
        /// </summary>
        public delegate T SingleElementDelegate(IAlignable<T> element);

        /// <summary>
        /// Gives the correction that turns the distance between two neighbours' locations into
        /// the space between them.
        /// </summary>
        public delegate T MultipleElementDelegate(IAlignable<T> element, IAlignable<T> next);

        private static double Along(T value, LayoutAxis axis)
        {
            Point p = (Point)(object)value;
            return axis == LayoutAxis.X ? p.X : p.Y;
        }

        private static Vector2D Offset(double delta, LayoutAxis axis)
        {
            return axis == LayoutAxis.X ? new Vector2D(delta, 0) : new Vector2D(0, delta);
        }

        /// <summary>
        /// The elements in the order of their places along the axis.
        /// </summary>
        private static List<IAlignable<T>> Sorted(List<IAlignable<T>> elements, LayoutAxis axis, LayoutOrder order, bool useAnchorPoint)
        {
            List<IAlignable<T>> sorted = new List<IAlignable<T>>(elements);
            sorted.Sort(delegate(IAlignable<T> a, IAlignable<T> b) { return a.Compare(b, axis, order, useAnchorPoint); });
            return sorted;
        }

        /// <summary>
        /// Lines every element up with the first one in order (the primary selection comes
        /// first): each moves along the axis until its point given by the delegate meets the first
        /// element's.
        /// </summary>
        public static Dictionary<IAlignable<T>, Vector2D> MakeAlignmentVectors(List<IAlignable<T>> elements, LayoutAxis axis, LayoutOrder order, SingleElementDelegate del)
        {
            Dictionary<IAlignable<T>, Vector2D> vectors = new Dictionary<IAlignable<T>, Vector2D>();
            if (elements.Count < 2)
            {
                return vectors;
            }
            List<IAlignable<T>> sorted = Sorted(elements, axis, order, true);
            double target = Along(sorted[0].Location, axis) + Along(del(sorted[0]), axis);
            for (int i = 1; i < sorted.Count; i++)
            {
                double current = Along(sorted[i].Location, axis) + Along(del(sorted[i]), axis);
                vectors.Add(sorted[i], Offset(target - current, axis));
            }
            return vectors;
        }

        /// <summary>
        /// Makes the spaces between neighbours equal: the first and the last element stay, the
        /// others move so that the total space is shared out evenly.
        /// </summary>
        public static Dictionary<IAlignable<T>, Vector2D> MakeEqualSpaceVectors(List<IAlignable<T>> elements, LayoutAxis axis, LayoutOrder order, MultipleElementDelegate del)
        {
            Dictionary<IAlignable<T>, Vector2D> vectors = new Dictionary<IAlignable<T>, Vector2D>();
            if (elements.Count < 3)
            {
                return vectors;
            }
            List<IAlignable<T>> sorted = Sorted(elements, axis, order, false);
            double[] centres = new double[sorted.Count];
            double[] corrections = new double[sorted.Count - 1];
            double totalSpace = 0;
            for (int i = 0; i < sorted.Count; i++)
            {
                IAlignable<T> e = sorted[i];
                centres[i] = Along(e.Location, axis) + (axis == LayoutAxis.X ? e.Width : e.Height) / 2.0;
            }
            for (int i = 0; i < corrections.Length; i++)
            {
                corrections[i] = Along(del(sorted[i], sorted[i + 1]), axis);
                totalSpace += centres[i + 1] - centres[i] + corrections[i];
            }
            double space = totalSpace / corrections.Length;
            double centre = centres[0];
            for (int i = 1; i < sorted.Count - 1; i++)
            {
                centre += space - corrections[i - 1];
                vectors.Add(sorted[i], Offset((int)(centre - centres[i]), axis));
            }
            return vectors;
        }

        /// <summary>
        /// Widens (or, with a negative amount, narrows) each space between neighbours by the
        /// amount: the first element stays and the nth moves n times the amount.
        /// </summary>
        public static Dictionary<IAlignable<T>, Vector2D> MakeSpacingVectors(List<IAlignable<T>> elements, LayoutAxis axis, int amount)
        {
            Dictionary<IAlignable<T>, Vector2D> vectors = new Dictionary<IAlignable<T>, Vector2D>();
            List<IAlignable<T>> sorted = Sorted(elements, axis, LayoutOrder.Ascending, false);
            for (int i = 1; i < sorted.Count; i++)
            {
                vectors.Add(sorted[i], Offset(i * amount, axis));
            }
            return vectors;
        }

        /// <summary>
        /// Puts the elements end to end: the first stays, and each next one starts where the one
        /// before ends (its extent given by the delegate).
        /// </summary>
        public static Dictionary<IAlignable<T>, Vector2D> MakeFitSpacingVectors(List<IAlignable<T>> elements, LayoutAxis axis, SingleElementDelegate del)
        {
            Dictionary<IAlignable<T>, Vector2D> vectors = new Dictionary<IAlignable<T>, Vector2D>();
            List<IAlignable<T>> sorted = Sorted(elements, axis, LayoutOrder.Ascending, false);
            if (sorted.Count == 0)
            {
                return vectors;
            }
            double next = Along(sorted[0].Location, axis) + Along(del(sorted[0]), axis);
            for (int i = 1; i < sorted.Count; i++)
            {
                vectors.Add(sorted[i], Offset(next - Along(sorted[i].Location, axis), axis));
                next += Along(del(sorted[i]), axis);
            }
            return vectors;
        }
    }
}
