using System.Text;
using ESRI.ArcGIS.Mobile.Geometries.Graphs;

namespace ESRI.ArcGIS.Mobile.Geometries
{
    /// <summary>
    /// The dimensionally extended nine-intersection matrix of two geometries: for the interior,
    /// boundary and exterior of the first (rows) against those of the second (columns), the dimension
    /// of their intersection, or False when they do not meet.
    /// </summary>
    public class GeometricRelationship
    {
        private readonly GeometryDimension[,] m_matrix = new GeometryDimension[3, 3];

        internal GeometricRelationship()
        {
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    m_matrix[i, j] = GeometryDimension.False;
        }

        internal void Set(TopologyLocation row, TopologyLocation column, GeometryDimension dimension)
        {
            m_matrix[(int)row, (int)column] = dimension;
        }

        /// <summary>Raises one entry to the dimension unless it is already at least that high.</summary>
        internal void SetAtLeast(TopologyLocation row, TopologyLocation column, GeometryDimension dimension)
        {
            if (m_matrix[(int)row, (int)column] < dimension)
                m_matrix[(int)row, (int)column] = dimension;
        }

        /// <summary>Like SetAtLeast, but ignores locations that are not known.</summary>
        internal void SetAtLeastIfValid(TopologyLocation row, TopologyLocation column, GeometryDimension dimension)
        {
            if (row >= TopologyLocation.Interior && column >= TopologyLocation.Interior)
                SetAtLeast(row, column, dimension);
        }

        /// <summary>Raises the entries by a pattern of nine characters 'F', '0', '1', '2' or '*' (row by row).</summary>
        internal void SetAtLeast(string pattern)
        {
            for (int i = 0; i < 9; i++)
            {
                char symbol = pattern[i];
                if (symbol >= '0' && symbol <= '2')
                    SetAtLeast((TopologyLocation)(i / 3), (TopologyLocation)(i % 3), (GeometryDimension)(symbol - '0'));
            }
        }

        /// <summary>Adds the contribution of a labelled edge: a line on it, and areas on its sides.</summary>
        internal void Update(Label label)
        {
            SetAtLeastIfValid(label.GetLocation(0, GeometryPosition.On), label.GetLocation(1, GeometryPosition.On), GeometryDimension.Line);
            if (label.IsArea())
            {
                SetAtLeastIfValid(label.GetLocation(0, GeometryPosition.Left), label.GetLocation(1, GeometryPosition.Left), GeometryDimension.Area);
                SetAtLeastIfValid(label.GetLocation(0, GeometryPosition.Right), label.GetLocation(1, GeometryPosition.Right), GeometryDimension.Area);
            }
        }

        private bool IsTrue(TopologyLocation row, TopologyLocation column)
        {
            return m_matrix[(int)row, (int)column] >= GeometryDimension.Point;
        }

        public bool IsDisjoint()
        {
            return !IsTrue(TopologyLocation.Interior, TopologyLocation.Interior) &&
                   !IsTrue(TopologyLocation.Interior, TopologyLocation.Boundary) &&
                   !IsTrue(TopologyLocation.Boundary, TopologyLocation.Interior) &&
                   !IsTrue(TopologyLocation.Boundary, TopologyLocation.Boundary);
        }

        public bool IsIntersects()
        {
            return !IsDisjoint();
        }

        /// <summary>The first geometry lies in the second: it meets the interior and nothing of the exterior.</summary>
        public bool IsWithin()
        {
            return IsTrue(TopologyLocation.Interior, TopologyLocation.Interior) &&
                   !IsTrue(TopologyLocation.Interior, TopologyLocation.Exterior) &&
                   !IsTrue(TopologyLocation.Boundary, TopologyLocation.Exterior);
        }

        /// <summary>The geometries meet only on their boundaries (never for two points).</summary>
        public bool IsTouches(GeometryDimension dimension0, GeometryDimension dimension1)
        {
            if (dimension0 == GeometryDimension.Point && dimension1 == GeometryDimension.Point)
                return false;
            return !IsTrue(TopologyLocation.Interior, TopologyLocation.Interior) &&
                   (IsTrue(TopologyLocation.Interior, TopologyLocation.Boundary) ||
                    IsTrue(TopologyLocation.Boundary, TopologyLocation.Interior) ||
                    IsTrue(TopologyLocation.Boundary, TopologyLocation.Boundary));
        }

        /// <summary>The interiors meet in a lower dimension and each geometry leaves the other.</summary>
        public bool IsCrosses(GeometryDimension dimension0, GeometryDimension dimension1)
        {
            if (dimension0 < dimension1)
                return IsTrue(TopologyLocation.Interior, TopologyLocation.Interior) && IsTrue(TopologyLocation.Interior, TopologyLocation.Exterior);
            if (dimension0 > dimension1)
                return IsTrue(TopologyLocation.Interior, TopologyLocation.Interior) && IsTrue(TopologyLocation.Exterior, TopologyLocation.Interior);
            if (dimension0 == GeometryDimension.Line)
                return m_matrix[0, 0] == GeometryDimension.Point;
            return false;
        }

        /// <summary>The nine entries row by row, for example "FF2FF1212".</summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder(9);
            foreach (GeometryDimension dimension in m_matrix)
                builder.Append(dimension == GeometryDimension.False ? 'F' : (char)('0' + (int)dimension));
            return builder.ToString();
        }
    }
}
