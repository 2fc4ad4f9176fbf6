/*
 * Finds the point where two lines cross, each line given by two Coordinate points, using
 * homogeneous (x, y, w) triples. A point is lifted with w = 1. The cross product of two points
 * gives the line through them, and the cross product of two lines gives their meeting point.
 * Dividing by w turns that point back into a Coordinate.
 */
namespace ESRI.ArcGIS.Mobile.Geometries.Graphs
{
    internal class HomogenousCoordinate
    {
        private double m_x;
        private double m_y;
        private double m_w;

        /// <summary>
        /// The result is where the infinite lines cross; it is not checked against the segment
        /// ends. Example: (0,0)-(2,2) gives the line (-2,2,0) and (0,2)-(2,0) gives (2,2,-4). Their
        /// product is (-8,-8,-8), which is the point (1,1).
        /// </summary>
        public static Coordinate Intersection(Coordinate start1, Coordinate end1, Coordinate start2, Coordinate end2)
        {
            HomogenousCoordinate h1 = new HomogenousCoordinate(new HomogenousCoordinate(start1),
                new HomogenousCoordinate(end1));
            HomogenousCoordinate h2 = new HomogenousCoordinate(new HomogenousCoordinate(start2),
                new HomogenousCoordinate(end2));
            HomogenousCoordinate h3 = new HomogenousCoordinate(h1, h2);
            return h3.GetCoordinate();
        }

        public HomogenousCoordinate(Coordinate coordinate)
        {
            m_x = coordinate.X;
            m_y = coordinate.Y;
            m_w = 1.0;

        }

        /// <summary>
        /// Computes the cross product of the two triples, so its roles (point or line) depend on
        /// what is passed in.
        /// </summary>
        public HomogenousCoordinate(HomogenousCoordinate coordinate1, HomogenousCoordinate coordinate2)
        {
            m_x = coordinate1.Y * coordinate2.W - coordinate2.Y * coordinate1.W;
            m_y = coordinate2.X * coordinate1.W - coordinate1.X * coordinate2.W;
            m_w = coordinate1.X * coordinate2.Y - coordinate2.X * coordinate1.Y;
        }

        public double X
        {
            get { return m_x; }
        }

        public double Y
        {
            get { return m_y; }
        }

        public double W
        {
            get { return m_w; }
        }

        /// <summary>
        /// For parallel lines W is 0, and double division then yields infinity or NaN instead of
        /// throwing.
        /// </summary>
        public double GetX()
        {
            return m_x / m_w;
        }

        public double GetY()
        {
            return m_y / m_w;
        }

        public Coordinate GetCoordinate()
        {
            return new Coordinate(GetX(), GetY());
        }
    }
}
