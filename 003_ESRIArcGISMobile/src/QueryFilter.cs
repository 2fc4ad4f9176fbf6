using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Mobile.Geometries;

namespace ESRI.ArcGIS.Mobile
{
    /// <summary>
    /// QueryFilter provides query filtering functionality by attributes, spatial or both.
    /// </summary>
    public class QueryFilter
    {
        #region private members
        IGeometry m_geometry;
        /// <summary>
        /// Intersect is the spatial relation used unless a constructor or the property sets another
        /// one.
        /// </summary>
        GeometricRelationshipType m_spatialRel = GeometricRelationshipType.Intersect;
        /// <summary>
        /// The where clause is never null. The constructors and the setter turn null into an empty
        /// string, and Write relies on this.
        /// </summary>
        string m_whereClause = string.Empty;
        ICollection<int> m_fidList = null;

        bool m_ignoreCase = true;
        #endregion

        #region constructors
        /// <summary>
        /// Instantiates a new instance of the QueryFilter class.
        /// </summary>
        public QueryFilter()
        {
        }
        
        /// <summary>
        /// Creates a new instance of the QueryFilter class.
        /// </summary>
        /// <param name="fidList">The feature identifier list to set query filtering result by.</param>
        public QueryFilter(ICollection<int> fidList)
        {
            m_fidList = fidList;
        }
        /// <summary>
        /// Creates a new instance of the QueryFilter class.
        /// </summary>
        /// <param name="geometry">The query filtering geometry.</param>
        /// <param name="spatialRelation">The spatial relation to set query filtering result by.</param>
        /// <param name="whereClause">The SQL WHERE clause.</param>
        /// <param name="ignoreCase">if set to <c>true</c> the query filter will ignore case.</param>
        public QueryFilter(IGeometry geometry, GeometricRelationshipType spatialRelation, string whereClause, bool ignoreCase)
        {
            m_geometry = geometry;
            m_spatialRel = spatialRelation;            
            // A null or empty clause keeps the empty default.
            if (!string.IsNullOrEmpty(whereClause))
            {
                m_whereClause = whereClause;
            }
            m_ignoreCase = ignoreCase;
        }

        /// <summary>
        /// Creates a new instance of the QueryFilter class.
        /// </summary>
        /// <param name="whereClause">The SQL WHERE clause.</param>
        /// <param name="ignoreCase">if set to <c>true</c> the query filter will ignore case.</param>
        public QueryFilter(string whereClause, bool ignoreCase)
        {
            // Attribute-only filters use Any as the spatial relation.
            m_spatialRel = GeometricRelationshipType.Any;
            if (!string.IsNullOrEmpty(whereClause))
            {
                m_whereClause = whereClause;
            }
            m_ignoreCase = ignoreCase;
        }

        /// <summary>
        /// Creates a new instance of the QueryFilter class.
        /// </summary>
        /// <param name="geometry">The query filtering geometry.</param>
        /// <param name="spatialRelation">The spatial relation to set query filtering result by.</param>
        public QueryFilter(IGeometry geometry, GeometricRelationshipType spatialRelation)
        {
            m_geometry = geometry;
            m_spatialRel = spatialRelation;
        }
        #endregion

        #region public properties
        #region filtering properties
        /// <summary>
        /// Gets a value indicating whether this <see cref="QueryFilter"/> has spatial filter.
        /// </summary>
        /// <value><c>true</c> if it has spatial filter; otherwise, <c>false</c>.</value>
        public bool HasSpatialConstraint
        {
            get
            {
                if (m_geometry == null)
                {
                    return false;
                }
                // A geometry with an empty extent counts as no spatial constraint.
                if (m_geometry.GetExtent().IsEmpty)
                {
                    return false;
                }
                if (m_spatialRel == GeometricRelationshipType.Undefined)
                {
                    return false;
                }
                return true;

            }
        }
        /// <summary>
        /// Gets a value indicating whether this <see cref="QueryFilter"/> has attribute filter.
        /// </summary>
        /// <value><c>true</c> if it has attribute filter; otherwise, <c>false</c>.</value>
        public bool HasAttributeConstraint
        {
            get
            {
                return !string.IsNullOrEmpty(m_whereClause);
            }
        }
        #endregion

        #region property values
        /// <summary>
        /// Gets or sets the fid list.
        /// </summary>
        /// <value>The fid list.</value>
        public ICollection<int> FidList
        {
            get
            {
                return m_fidList;
            }
            set
            {
                m_fidList = value;
            }
        }
        /// <summary>
        /// Gets or sets the query filtering geometry.
        /// </summary>
        /// <value>The geometry.</value>
        public IGeometry Geometry
        {
            get
            {
                return m_geometry;
            }
            set
            {
                m_geometry = value;
                
            }
        }
        /// <summary>
        /// Gets the envelope.
        /// </summary>
        /// <returns></returns>
        public Envelope GetEnvelope()
        {
            if (m_geometry == null)
            {
                return null;
            }
            return m_geometry.GetExtent();
        }
        /// <summary>
        /// Gets or sets the spatial relation.
        /// </summary>
        /// <value>The geometric relationship.</value>
        public GeometricRelationshipType GeometricRelationship
        {
            get
            {
                return m_spatialRel;
            }
            set
            {
                m_spatialRel = value;
            }
        }
        /// <summary>
        /// Gets or sets the SQL WHERE clause.
        /// </summary>
        /// <value>The where clause.</value>
        public string WhereClause
        {
            get
            {
                return m_whereClause;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    m_whereClause = value;
                }
                else
                {
                    m_whereClause = string.Empty;
                }
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether to ignore case.
        /// </summary>
        /// <value><c>true</c> if ignore case; otherwise, <c>false</c>.</value>
        public bool IgnoreCase
        {
            get
            {
                return m_ignoreCase;
            }
            set
            {
                m_ignoreCase = value;
            }
        }
        #endregion

        /// <summary>
        /// Gets a value indicating whether this <see cref="QueryFilter"/> is empty.
        /// </summary>
        /// <value><c>true</c> if it is empty; otherwise, <c>false</c>.</value>
        public bool IsEmpty
        {
            get
            {
                if (!string.IsNullOrEmpty(WhereClause))
                {
                    return false;
                }
                // IsEmpty ignores the spatial relation. A filter with a non-empty geometry is not
                // empty even when its relation is Undefined, although HasSpatialConstraint would
                // be false.
                if ((Geometry != null) && !Geometry.IsEmpty)
                {
                    return false;
                }
                if (HasFidList)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has fid list.
        /// </summary>
        /// <value><c>true</c> if this instance has fid list; otherwise, <c>false</c>.</value>
        public bool HasFidList
        {
            get
            {
                if (FidList == null)
                {
                    return false;
                }
                if (FidList.Count <= 0)
                {
                    return false;
                }
                return true;
            }
        }
        #endregion

        #region protected methods
        /// <summary>
        /// Writes the filter in this fixed order: a geometry tag (0 for none, 1 for an envelope, 2
        /// for a shape), the geometry data, the relation, the where clause, then the fid count and
        /// the fids. The reader must follow the same order. Returns the extent of the filter
        /// geometry, or a new Envelope when no geometry is written.
        /// </summary>
        internal Envelope Write(System.IO.BinaryWriter bw)
        {
            Envelope filteringEnvelope;
            // An Undefined relation writes the filter as having no geometry, even when a geometry
            // is set.
            if (m_geometry == null || (m_spatialRel == GeometricRelationshipType.Undefined))
            {
                bw.Write((byte)0);//non geometry is provided - empty byte
                filteringEnvelope = new Envelope();
            }
            else
            {
                Envelope env = m_geometry as Envelope;
                if (env != null)
                {
                    // An envelope is written as four doubles, MinX, MinY, MaxX and MaxY, instead
                    // of as a full shape.
                    bw.Write((byte)1);//Envelope
                    bw.Write(env.MinX);
                    bw.Write(env.MinY);
                    bw.Write(env.MaxX);
                    bw.Write(env.MaxY);
                }
                else
                {
                    bw.Write((byte)2);//serialized shape
                    byte[] shapeBuffer = m_geometry.ExportToEsriShape();
                    // The byte length comes before the shape bytes so the reader knows how many
                    // bytes to read.
                    bw.Write(shapeBuffer.Length);
                    bw.Write(shapeBuffer);
                }
                filteringEnvelope = m_geometry.GetExtent();
            }

            // The relation byte is written only when a geometry tag of 1 or 2 was written,
            // matching the test above.
            if (m_geometry != null && (m_spatialRel != GeometricRelationshipType.Undefined))
            {
                bw.Write((byte)m_spatialRel);//spatial relationship
                // Relations after Tangency in the enumeration also get a 9-character relationship
                // pattern, written as a length-prefixed string.
                if (m_spatialRel > GeometricRelationshipType.Tangency)
                {
                    bw.Write("FF*FF****");
                }
            }
            //write where clause
            bw.Write(m_whereClause);
            //write fid list
            if (m_fidList != null && m_fidList.Count > 0)
            {
                bw.Write(m_fidList.Count);
                foreach (int fid in m_fidList)
                {
                    bw.Write(fid);
                }
            }
            else
            {
                // A count of 0 stands for both a null and an empty fid list.
                bw.Write((int)0);
            }
            return filteringEnvelope;
        }
        #endregion

    }
}
