using System;
using System.Drawing;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Geometry for controls whose shape is a polygon of vertices (region buttons and region
    /// LEDs): the starting outline, hit testing, and adding or deleting vertices in the designer
    /// with undo.
    /// </summary>
    public static class RegionControl
    {
        /// <summary>
        /// How far, in pixels, a click may be from a vertex or an edge and still pick it.
        /// </summary>
        public const int PICK_DISTANCE = 4;

        /// <summary>
        /// The fewest vertices an outline keeps; a vertex of a triangle cannot be deleted.
        /// </summary>
        public const int MIN_VERTICES = 3;

        /// <summary>
        /// Sets vertices to the rectangle filling a control of the given size, clockwise from the
        /// top left corner: (0,0), (width-1,0), (width-1,height-1), (0,height-1).
        /// </summary>
        public static void CreateInitialVertices(ref Point[] vertices, int width, int height)
        {
            int right = Math.Max(0, width - 1);
            int bottom = Math.Max(0, height - 1);
            vertices = new Point[]
            {
                new Point(0, 0),
                new Point(right, 0),
                new Point(right, bottom),
                new Point(0, bottom)
            };
        }

        /// <summary>
        /// True when the point lies inside the polygon (even-odd rule) or on its outline. An
        /// outline of fewer than three vertices contains no point.
        /// </summary>
        public static bool IsPointWithinRegion(int x, int y, Point[] vertices)
        {
            if (vertices == null || vertices.Length < MIN_VERTICES)
            {
                return false;
            }

            bool inside = false;
            int count = vertices.Length;
            for (int i = 0, j = count - 1; i < count; j = i++)
            {
                Point a = vertices[i];
                Point b = vertices[j];
                // Points on an edge count as inside, so the drawn border is part of the region.
                if (DistanceToSegment(new Point(x, y), a, b) < 0.5)
                {
                    return true;
                }
                // Ray casting to the right: each edge that straddles the point's height and lies
                // to its right toggles the result.
                if ((a.Y > y) != (b.Y > y))
                {
                    double crossX = a.X + (double)(y - a.Y) * (b.X - a.X) / (b.Y - a.Y);
                    if (x < crossX)
                    {
                        inside = !inside;
                    }
                }
            }
            return inside;
        }

        /// <summary>
        /// What a designer click at pnt would do to the outline. Near a vertex (and with more than
        /// three vertices) it is DELETE, with index set to that vertex. Near an edge it is ADD,
        /// with index set to the edge's first vertex (the new vertex goes after it) and newPoint
        /// set to the point on the edge nearest the click. Otherwise NONE, and index and newPoint
        /// are left as they were.
        /// </summary>
        public static VertexOperation GetVertexOperation(Point pnt, Point[] vertices, ref int index, ref Point newPoint)
        {
            if (vertices == null || vertices.Length == 0)
            {
                return VertexOperation.NONE;
            }

            // Vertices take precedence over edges, since every vertex also lies on two edges.
            int nearestVertex = -1;
            double nearestVertexDist = double.MaxValue;
            for (int i = 0; i < vertices.Length; i++)
            {
                double d = Distance(pnt, vertices[i]);
                if (d <= PICK_DISTANCE && d < nearestVertexDist)
                {
                    nearestVertex = i;
                    nearestVertexDist = d;
                }
            }
            if (nearestVertex >= 0)
            {
                if (vertices.Length > MIN_VERTICES)
                {
                    index = nearestVertex;
                    return VertexOperation.DELETE;
                }
                return VertexOperation.NONE;
            }

            int nearestEdge = -1;
            double nearestEdgeDist = double.MaxValue;
            for (int i = 0; i < vertices.Length; i++)
            {
                Point a = vertices[i];
                Point b = vertices[(i + 1) % vertices.Length];
                double d = DistanceToSegment(pnt, a, b);
                if (d <= PICK_DISTANCE && d < nearestEdgeDist)
                {
                    nearestEdge = i;
                    nearestEdgeDist = d;
                }
            }
            if (nearestEdge >= 0)
            {
                index = nearestEdge;
                newPoint = NearestPointOnSegment(pnt, vertices[nearestEdge], vertices[(nearestEdge + 1) % vertices.Length]);
                return VertexOperation.ADD;
            }
            return VertexOperation.NONE;
        }

        /// <summary>
        /// Records a change of ctrl's Vertices from origVerts to newVerts as one undo step of the
        /// designer the control is sited in. Outside a designer nothing is recorded.
        /// </summary>
        public static void MakeVertexChangeUndo(TeltaNexControl ctrl, Point[] origVerts, Point[] newVerts)
        {
            if (ctrl == null)
            {
                return;
            }
            EditorUndoHelper.RecordPropertyChange(ctrl, "Vertices", origVerts, newVerts);
        }

        private static double Distance(Point a, Point b)
        {
            double dx = a.X - b.X;
            double dy = a.Y - b.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        private static double DistanceToSegment(Point p, Point a, Point b)
        {
            // The unrounded projection is used, so rounding does not move the pick range.
            double t = Projection(p, a, b);
            double dx = p.X - (a.X + t * (b.X - a.X));
            double dy = p.Y - (a.Y + t * (b.Y - a.Y));
            return Math.Sqrt(dx * dx + dy * dy);
        }

        private static Point NearestPointOnSegment(Point p, Point a, Point b)
        {
            double t = Projection(p, a, b);
            return new Point((int)Math.Round(a.X + t * (b.X - a.X)), (int)Math.Round(a.Y + t * (b.Y - a.Y)));
        }

        /// <summary>
        /// Where along the segment from a (0) to b (1) the point nearest p lies.
        /// </summary>
        private static double Projection(Point p, Point a, Point b)
        {
            double dx = b.X - a.X;
            double dy = b.Y - a.Y;
            double lengthSquared = dx * dx + dy * dy;
            if (lengthSquared == 0)
            {
                return 0;
            }
            double t = ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / lengthSquared;
            return Math.Max(0, Math.Min(1, t));
        }
    }
}
