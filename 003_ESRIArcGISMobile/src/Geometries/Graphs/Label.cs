/*
 * Stores, for each of the two geometries, an array of locations indexed by GeometryPosition.
 * Length 1 holds only On (point or line), and length 3 holds On, Left and Right (area). The array
 * length is the only area or line marker, so IsArea, IsLine and Flip all test it. Constructors fix
 * the lengths for both geometries at once, and the setters change entries but never a length. Null
 * entries mean not yet known; IsNull, IsAnyNull and GeometryCount count them so callers can tell
 * what still needs filling.
 */
namespace ESRI.ArcGIS.Mobile.Geometries.Graphs
{
    /// <summary>
    /// Topological locations of a graph component relative to the two geometries of a relate
    /// operation. For each geometry it holds the On location, and for area edges also the Left and
    /// Right locations.
    /// </summary>
    internal class Label
    {
        /// <summary>
        /// The outer index is the geometry (0 or 1). The inner index is the GeometryPosition value:
        /// On 0, Left 1, Right 2.
        /// </summary>
        private readonly TopologyLocation[][] m_locations = new TopologyLocation[2][];

        /// <summary>Creates a label with the On location set for one geometry.</summary>
        public Label(int geometryIndex, TopologyLocation onLocation)
        {
            m_locations[0] = new TopologyLocation[] { TopologyLocation.Null };
            m_locations[1] = new TopologyLocation[] { TopologyLocation.Null };
            // The other geometry stays Null with a one-entry array, so it reads as a line label
            // for that geometry.
            m_locations[geometryIndex][0] = onLocation;
        }

        /// <summary>Creates an area label with the On, Left and Right locations set for one geometry.</summary>
        public Label(int geometryIndex, TopologyLocation onLocation, TopologyLocation leftLocation, TopologyLocation rightLocation)
        {
            // Both geometries get three entries. The label is therefore an area label for the
            // other geometry too, with all of its sides Null.
            m_locations[0] = new TopologyLocation[] { TopologyLocation.Null, TopologyLocation.Null, TopologyLocation.Null };
            m_locations[1] = new TopologyLocation[] { TopologyLocation.Null, TopologyLocation.Null, TopologyLocation.Null };
            m_locations[geometryIndex][0] = onLocation;
            m_locations[geometryIndex][1] = leftLocation;
            m_locations[geometryIndex][2] = rightLocation;
        }

        /// <summary>Creates an empty label for both geometries, with side locations when isArea is set.</summary>
        public Label(bool isArea)
        {
            for (int i = 0; i < 2; i++)
            {
                m_locations[i] = isArea
                    ? new TopologyLocation[] { TopologyLocation.Null, TopologyLocation.Null, TopologyLocation.Null }
                    : new TopologyLocation[] { TopologyLocation.Null };
            }
        }

        public Label(Label label)
        {
            for (int i = 0; i < 2; i++)
            {
                // Each array is cloned, so setting or flipping the copy leaves the source label
                // unchanged. TopologyLocation is an enum, so the clone holds separate values.
                m_locations[i] = (TopologyLocation[])label.m_locations[i].Clone();
            }
        }

        public TopologyLocation GetLocation(int geometryIndex)
        {
            return m_locations[geometryIndex][0];
        }

        public TopologyLocation GetLocation(int geometryIndex, GeometryPosition position)
        {
            TopologyLocation[] locations = m_locations[geometryIndex];
            int index = (int)position;
            // Asking for Left or Right on a one-entry array returns Null instead of failing.
            return index < locations.Length ? locations[index] : TopologyLocation.Null;
        }

        public void SetLocation(int geometryIndex, TopologyLocation location)
        {
            m_locations[geometryIndex][0] = location;
        }

        public void SetLocation(int geometryIndex, GeometryPosition position, TopologyLocation location)
        {
            // Unlike GetLocation, this indexes directly. Setting Left or Right on a one-entry
            // array throws IndexOutOfRangeException, so callers check IsArea first.
            m_locations[geometryIndex][(int)position] = location;
        }

        public void SetAllLocations(int geometryIndex, TopologyLocation location)
        {
            TopologyLocation[] locations = m_locations[geometryIndex];
            for (int i = 0; i < locations.Length; i++)
                locations[i] = location;
        }

        public void SetAllLocationsIfNull(int geometryIndex, TopologyLocation location)
        {
            TopologyLocation[] locations = m_locations[geometryIndex];
            for (int i = 0; i < locations.Length; i++)
            {
                // Known locations are kept, and only unknown ones take the given value.
                if (locations[i] == TopologyLocation.Null)
                    locations[i] = location;
            }
        }

        /// <summary>Swaps the Left and Right locations, for an edge end that runs backwards.</summary>
        public void Flip()
        {
            foreach (TopologyLocation[] locations in m_locations)
            {
                // Line arrays have no sides and are skipped. On is never swapped.
                if (locations.Length > 1)
                {
                    TopologyLocation temp = locations[1];
                    locations[1] = locations[2];
                    locations[2] = temp;
                }
            }
        }

        public int GeometryCount
        {
            get
            {
                // A geometry counts once it has any non-Null entry. For example, On Null with Left
                // Interior still counts.
                int count = 0;
                if (!IsNull(0)) count++;
                if (!IsNull(1)) count++;
                return count;
            }
        }

        public bool IsNull(int geometryIndex)
        {
            // This is true only when every entry is Null. An area label with just Left set is not
            // null.
            foreach (TopologyLocation location in m_locations[geometryIndex])
            {
                if (location != TopologyLocation.Null)
                    return false;
            }
            return true;
        }

        public bool IsAnyNull(int geometryIndex)
        {
            foreach (TopologyLocation location in m_locations[geometryIndex])
            {
                // This is true as soon as one entry is Null, so a fully known area label needs all
                // three entries set.
                if (location == TopologyLocation.Null)
                    return true;
            }
            return false;
        }

        public bool IsArea()
        {
            return m_locations[0].Length > 1 || m_locations[1].Length > 1;
        }

        public bool IsArea(int geometryIndex)
        {
            return m_locations[geometryIndex].Length > 1;
        }

        public bool IsLine(int geometryIndex)
        {
            return m_locations[geometryIndex].Length == 1;
        }
    }
}
