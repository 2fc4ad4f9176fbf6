// Stand-in for the maker's SOAP proxy of network analysis services (NAServerProxy): the network service's end point
// itself (a map service with the NAServer extension), solving on the network of its document's network layers
// (see Network.cs). A route visits the stops in their order (given as points, or as a layer of the document whose
// stored locations a where clause or geometry selects) along the cheapest streets; it gives the routes, stops and
// barriers as record sets and the directions: one line per stretch on the same street, turning left or right by the
// angle between the stretches. The directions' compressed geometries (the maker's own encoding) are not made.
using System;
using System.Collections.Generic;
using System.Globalization;
using ESRI.ArcGIS.Server;
using GisServer;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    public class NAServerProxy : ServiceProxy
    {
        /// <summary>The stand-in's numbering of maneuvers in directions.</summary>
        private enum Maneuver { Unknown, Depart, Straight, TurnLeft, TurnRight, Arrive }

        protected NAServerProxy(string serviceName) : base(serviceName, "MapServer") { }

        protected NAServerProxy(IServerContext context) : base(context, "MapServer") { }

        public static NAServerProxy Create(string serverName, string serviceName, Identity identity)
        {
            return new NAServerProxy(serviceName);
        }

        /// <summary>The document of the service, which must have the network analysis extension enabled.</summary>
        internal MapDocument Document
        {
            get
            {
                ServiceConfiguration service = Service;
                ServiceExtension extension = service.FindExtension("NAServer");
                MapDocument document = Store.GetDocument(service);
                if (extension == null || !extension.Enabled || document == null)
                    throw Fault("The map service '" + ServiceName + "' has no network analysis layers.");
                return document;
            }
        }

        internal NetworkLayer FindLayer(MapDocument document, string layerName)
        {
            NetworkLayer layer = document.NetworkLayers.Find(l => l.Name == layerName);
            if (layer == null)
                throw Fault("The network analysis layer '" + layerName + "' does not exist.");
            return layer;
        }

        public NAServerSolverResults Solve(NAServerSolverParams solverParams)
        {
            NAServerRouteParams p = solverParams as NAServerRouteParams;
            // Only route parameters are solved here. The ADF's NAServerProxy also solves closest
            // facility and service area parameters.
            if (p == null)
                throw Fault("The GIS server stand-in solves routes only.");
            MapDocument document = Document;
            StoreMap map = new StoreMap(document);
            NetworkLayer definition = FindLayer(document, p.NALayerName);
            Network network = new Network(map, definition);
            List<KeyValuePair<string, double[]>> stops = Locations(map, p.Stops, "Stop");
            List<KeyValuePair<string, double[]>> barriers = p.Barriers == null ? new List<KeyValuePair<string, double[]>>() : Locations(map, p.Barriers, "Barrier");
            if (stops.Count < 2)
                throw Fault("A route needs at least two stops.");
            foreach (KeyValuePair<string, double[]> barrier in barriers)
                network.Block(barrier.Value);
            // The parameters' RestrictionAttributeNames, RestrictUTurns, SnapTolerance and
            // AccumulateAttributeNames are not read by this solve. Minutes and Length are always
            // summed, and no restriction is applied, unlike the ADF's solver, which honours them.
            List<int> nodes = stops.ConvertAll(s => network.Snap(s.Value));

            int outWkid = SpatialReferences.WkidOf(p.OutputSpatialReference, document.Wkid);
            SpatialReference outSR = SpatialReferences.Create(outWkid);
            Func<double[], double[]> project = xy => SpatialReferences.Project(xy, document.Wkid, outWkid);
            List<List<Network.Step>> legs = new List<List<Network.Step>>();
            for (int i = 1; i < nodes.Count; i++)
            {
                List<Network.Step> leg = network.ShortestPath(nodes[i - 1], nodes[i], p.ImpedanceAttributeName ?? definition.Impedance);
                if (leg == null)
                    throw Fault("No route was found between '" + stops[i - 1].Key + "' and '" + stops[i].Key + "'.");
                legs.Add(leg);
            }

            List<double[]> line = new List<double[]>();
            List<Record> stopRecords = new List<Record>();
            double minutes = 0, meters = 0;
            for (int i = 0; i < stops.Count; i++)
            {
                if (i > 0)
                    foreach (Network.Step step in legs[i - 1])
                    {
                        minutes += step.Edge.Minutes;
                        meters += step.Edge.Length;
                        foreach (double[] xy in step.Points)
                            if (line.Count == 0 || line[line.Count - 1][0] != xy[0] || line[line.Count - 1][1] != xy[1])
                                line.Add(xy);
                    }
                stopRecords.Add(new Record { Values = new object[] { i + 1, stops[i].Key, i + 1, minutes, meters, Shape.Point(project(stops[i].Value), outSR) } });
            }
            if (p.OutputLines == esriNAOutputLineType.esriNAOutputLineStraight)
                line = stops.ConvertAll(s => s.Value);
            List<double[]> outLine = line.ConvertAll(xy => project(xy));
            Geometry routeShape = p.OutputLines == esriNAOutputLineType.esriNAOutputLineNone ? null
                : new Shape { Kind = "Polyline", Parts = { outLine } }.ToGeometry(outSR);
            string routeName = stops[0].Key + " - " + stops[stops.Count - 1].Key;

            NAServerRouteResults results = new NAServerRouteResults
            {
                SolveMessages = new GPMessages { GPMessages1 = new[] { new GPMessage { MessageType = esriJobMessageType.esriJobMessageTypeInformative,
                    MessageDesc = "Solved the route through " + stops.Count + " stops on " + definition.Name + "." } } }
            };
            if (p.ReturnRoutes)
                results.Routes = RecordSet(outSR, esriGeometryType.esriGeometryPolyline, new[] { "Name", "Total_Minutes", "Total_Length" },
                    new Record { Values = new object[] { 1, routeName, minutes, meters, routeShape } });
            if (p.ReturnStops)
                results.Stops = RecordSet(outSR, esriGeometryType.esriGeometryPoint, new[] { "Name", "Sequence", "Cumul_Minutes", "Cumul_Length" }, stopRecords.ToArray());
            if (p.ReturnBarriers)
                results.Barriers = RecordSet(outSR, esriGeometryType.esriGeometryPoint, new[] { "Name" }, barriers.ConvertAll(b =>
                    new Record { Values = new object[] { barriers.IndexOf(b) + 1, b.Key, Shape.Point(project(b.Value), outSR) } }).ToArray());
            if (p.ReturnCompactDirections)
            {
                double[] e = new Shape { Kind = "Polyline", Parts = { outLine } }.Envelope();
                results.CompactDirections = new[]
                {
                    new NACompactStreetDirections
                    {
                        RouteID = 1, RouteName = routeName,
                        Summary = new NACompactStreetDirectionSummary
                        {
                            TotalLength = meters / MetersPer(p.DirectionsLengthUnits), TotalTime = minutes, TotalDriveTime = minutes,
                            Envelope = new EnvelopeN { XMin = e[0], YMin = e[1], XMax = e[2], YMax = e[3], SpatialReference = outSR }
                        },
                        Directions = Directions(stops, legs, p).ToArray()
                    }
                };
            }
            return results;
        }

        /// <summary>The stops or barriers of a solve, by name, in the document's spatial reference.</summary>
        private List<KeyValuePair<string, double[]>> Locations(StoreMap map, NAServerLocations locations, string kind)
        {
            List<KeyValuePair<string, double[]>> list = new List<KeyValuePair<string, double[]>>();
            if (locations is NAServerPropertySets)
                foreach (PropertySet set in ((NAServerPropertySets)locations).PropertySets ?? new PropertySet[0])
                {
                    Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    foreach (PropertySetProperty property in set.PropertyArray ?? new PropertySetProperty[0])
                        values[property.Key] = property.Value;
                    if (!values.ContainsKey("x") || !values.ContainsKey("y"))
                        throw Fault("A location has no x and y.");
                    object sr, name;
                    values.TryGetValue("spatialReference", out sr);
                    double[] xy = { Convert.ToDouble(values["x"], CultureInfo.InvariantCulture), Convert.ToDouble(values["y"], CultureInfo.InvariantCulture) };
                    list.Add(new KeyValuePair<string, double[]>(values.TryGetValue("Name", out name) && name != null ? name.ToString() : kind + " " + (list.Count + 1),
                        SpatialReferences.Project(xy, SpatialReferences.WkidOf(sr as SpatialReference, map.Document.Wkid), map.Document.Wkid)));
                }
            else if (locations is NAServerDataLayer)
            {
                NAServerDataLayer data = (NAServerDataLayer)locations;
                Layer layer = map.Document.Layers.Find(l => l.Name == data.DataLayerName);
                if (layer == null)
                    throw Fault("The layer '" + data.DataLayerName + "' does not exist.");
                Func<Func<string, object>, bool> where = WhereClause.Compile(data.QueryFilter == null ? null : data.QueryFilter.WhereClause);
                SpatialFilter spatial = data.QueryFilter as SpatialFilter;
                Shape filter = spatial == null || spatial.FilterGeometry == null ? null : Shape.FromGeometry(spatial.FilterGeometry);
                foreach (Feature feature in layer.Features)
                {
                    Shape shape = map.GetShape(layer, feature);
                    if (where(map.Reader(layer, feature)) && (filter == null || shape.Relates(filter, spatial.SpatialRel)))
                        list.Add(new KeyValuePair<string, double[]>(map.GetDisplayValue(layer, feature), shape.Parts[0][0]));
                }
            }
            return list;
        }

        /// <summary>A record set of an object id, the named fields (Name a string, Sequence an integer, the others
        /// doubles) and a shape.</summary>
        private static RecordSet RecordSet(SpatialReference sr, esriGeometryType type, string[] names, params Record[] records)
        {
            List<Field> fields = new List<Field> { new Field { Name = "ObjectID", AliasName = "ObjectID", Type = esriFieldType.esriFieldTypeOID } };
            foreach (string name in names)
                fields.Add(new Field { Name = name, AliasName = name, Type = name == "Name" ? esriFieldType.esriFieldTypeString :
                    name == "Sequence" ? esriFieldType.esriFieldTypeInteger : esriFieldType.esriFieldTypeDouble });
            fields.Add(new Field { Name = "Shape", AliasName = "Shape", Type = esriFieldType.esriFieldTypeGeometry, GeometryDef = new GeometryDef { GeometryType = type, SpatialReference = sr } });
            return new RecordSet { Fields = new Fields { FieldArray = fields.ToArray() }, Records = records };
        }

        private static List<NACompactStreetDirection> Directions(List<KeyValuePair<string, double[]>> stops, List<List<Network.Step>> legs, NAServerRouteParams p)
        {
            double perUnit = MetersPer(p.DirectionsLengthUnits), elapsed = 0;
            DateTime start = p.UseStartTime ? p.StartTime : new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            List<NACompactStreetDirection> directions = new List<NACompactStreetDirection>
            {
                new NACompactStreetDirection { Text = "Start at " + stops[0].Key, ETA = start, ManeuverType = (int)Maneuver.Depart }
            };
            for (int i = 0; i < legs.Count; i++)
            {
                Network.Step previous = null;
                foreach (Network.Step step in legs[i])
                {
                    NACompactStreetDirection last = directions[directions.Count - 1];
                    if (previous != null && step.Edge.Name == previous.Edge.Name)
                    {
                        last.Length += step.Edge.Length / perUnit;
                        last.Time += step.Edge.Minutes;
                    }
                    else
                    {
                        Maneuver turn = previous == null ? Maneuver.Straight : Turn(previous.Points, step.Points);
                        string verb = previous == null ? "Go" : turn == Maneuver.TurnLeft ? "Turn left" : turn == Maneuver.TurnRight ? "Turn right" : "Continue";
                        directions.Add(new NACompactStreetDirection
                        {
                            Text = verb + " on " + (string.IsNullOrEmpty(step.Edge.Name) ? "the road" : step.Edge.Name), Length = step.Edge.Length / perUnit,
                            Time = step.Edge.Minutes, ETA = start.AddMinutes(elapsed), ManeuverType = (int)turn
                        });
                    }
                    elapsed += step.Edge.Minutes;
                    previous = step;
                }
                bool final = i == legs.Count - 1;
                directions.Add(new NACompactStreetDirection
                {
                    Text = (final ? "Finish at " : "Arrive at ") + stops[i + 1].Key, ETA = start.AddMinutes(elapsed), ManeuverType = (int)Maneuver.Arrive
                });
            }
            return directions;
        }

        /// <summary>Left, right or straight on, by the angle between the end of one stretch and the start of the next.</summary>
        private static Maneuver Turn(List<double[]> from, List<double[]> to)
        {
            double[] a = from[from.Count - 2], b = from[from.Count - 1], c = to[1];
            double ux = b[0] - a[0], uy = b[1] - a[1], vx = c[0] - b[0], vy = c[1] - b[1];
            double angle = Math.Atan2(ux * vy - uy * vx, ux * vx + uy * vy) * 180 / Math.PI;
            return angle > 30 ? Maneuver.TurnLeft : angle < -30 ? Maneuver.TurnRight : Maneuver.Straight;
        }

        private static double MetersPer(esriNetworkAttributeUnits units)
        {
            switch (units)
            {
                case esriNetworkAttributeUnits.esriNAUKilometers: return 1000;
                case esriNetworkAttributeUnits.esriNAUMiles: return 1609.344;
                default: return 1;
            }
        }
    }
}
