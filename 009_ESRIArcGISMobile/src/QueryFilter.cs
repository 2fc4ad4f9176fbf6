/*
 * A query filter that can combine a geometry with a spatial relationship, a where clause with a
 * case-sensitivity flag, and a list of feature ids. The settable parts are write-only.
 * HasSpatialConstraint, HasAttributeConstraint, IsEmpty and HasFidList return false here.
 */
using System.Collections.Generic;
using ESRI.ArcGIS.Mobile.Geometries;

namespace ESRI.ArcGIS.Mobile
{
    /// <summary>
    /// Represents different types of filters that can be applied to a query.
    /// </summary>
    /// <remarks>
    /// This class is typically used by the <see cref="MobileServices.GetFeaturesRequest"/>.
    /// </remarks>
    public class QueryFilter
    {
        #region Constructors

        public QueryFilter()
        { }

        public QueryFilter(ICollection<int> fidList)
        { }

        /// <summary>
        /// GetFeaturesRequest calls this overload with its extent as an Envelope, the Intersect
        /// relationship, its where clause and ignoreCase set to true.
        /// </summary>
        public QueryFilter(IGeometry geometry, GeometricRelationshipType relationship, string whereClause, bool ignoreCase)
        { }

        public QueryFilter(string whereClause, bool ignoreCase)
        { }

        public QueryFilter(IGeometry geometry, GeometricRelationshipType relationship)
        { }
        #endregion

        #region Public Properties

        public bool HasSpatialConstraint
        {
            get
            {
                return false;
            }
        }

        public bool HasAttributeConstraint
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// GetFeaturesRequest sets FidList right after construction. It passes the caller's
        /// collection as given, which may be null or empty.
        /// </summary>
        public ICollection<int> FidList
        {
            set
            { }
        }

        public IGeometry Geometry
        {
            set
            { }
        }

        public GeometricRelationshipType GeometricRelationship
        {
            set
            { }
        }

        public string WhereClause
        {
            set
            { }
        }

        public bool IgnoreCase
        {
            set
            { }
        }

        public bool IsEmpty
        {
            get
            {
                return false;
            }
        }

        public bool HasFidList
        {
            get
            {
                return false;
            }
        }

        #endregion Public Properties
    }
}
