/*
 * Editing contract for a geometry built part by part. A current part index and a current
 * coordinate index select where coordinates are added, inserted, deleted or moved, and events
 * report geometry changes and index changes.
 */
using System.Collections.Generic;

namespace ESRI.ArcGIS.Mobile.Geometries
{
    public interface IGeometryConstruction
    {
        // properties
        IList<CoordinateCollection> Parts { get; }
        bool IsValid { get; }
        int CurrentPartIndex { get; set; }
        int CurrentCoordinateIndex { get; set; }
        CoordinateCollection CurrentPart { get; }

        // events
        event System.EventHandler<GeometryChangedEventArgs> GeometryChanged;
        event System.EventHandler CurrentPartIndexChanged;
        event System.EventHandler CurrentCoordinateIndexChanged;

        // geometry construction methods
        void AddCoordinate(Coordinate coord);
        void AddCoordinates(CoordinateCollection coords);
        /// <summary>
        /// The sketch tools in this program set CurrentPartIndex and CurrentCoordinateIndex before
        /// calling InsertCoordinate or DeleteCurrentCoordinate on a sketch geometry.
        /// </summary>
        void InsertCoordinate(Coordinate coord);
        void InsertCoordinates(CoordinateCollection coords);
        void DeleteCurrentCoordinate();
        void MoveCurrentCoordinate(Coordinate newCoordinate);
    }
}
