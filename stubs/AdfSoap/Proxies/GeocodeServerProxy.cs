// Stand-in for the maker's SOAP proxy of geocode services (GeocodeServerProxy): the geocode service's end point
// itself, matching against the table of the service's locator (stubs/GisServer/Locator.cs). An address's values are
// compared word by word with each stored address: the score is the share of words the two have in common over the
// given fields (0-100); candidates from the locator's lowest score up are given back, best first. Reverse geocoding
// gives the stored address nearest to a point, within the asked distance.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using ESRI.ArcGIS.Server;
using GisServer;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    /// <summary>
    /// Matching and reverse geocoding run in this process over the locator's stored table, instead
    /// of through a server's locator. FindAddressCandidates ignores its property modifications, so
    /// an override that a real service would honour, such as a lower minimum candidate score, has
    /// no effect here.
    /// </summary>
    public class GeocodeServerProxy : ServiceProxy
    {
        private const double MetersPerDegree = 111319.49079327357;

        protected GeocodeServerProxy(string serviceName) : base(serviceName, "GeocodeServer") { }

        protected GeocodeServerProxy(IServerContext context) : base(context, "GeocodeServer") { }

        public static GeocodeServerProxy Create(string serverName, string serviceName, Identity identity)
        {
            return new GeocodeServerProxy(serviceName);
        }

        /// <summary>The service's locator; a service without one is a SOAP fault.</summary>
        internal Locator Locator
        {
            get
            {
                Locator locator = Store.GetServiceData<Locator>(Service);
                if (locator == null)
                    throw Fault("The geocode service '" + ServiceName + "' has no locator.");
                return locator;
            }
        }

        public RecordSet FindAddressCandidates(PropertySet address, PropertySet propMods)
        {
            Locator locator = Locator;
            List<KeyValuePair<int, string[]>> given = new List<KeyValuePair<int, string[]>>();
            foreach (PropertySetProperty p in address.PropertyArray ?? new PropertySetProperty[0])
            {
                int index = locator.Fields.FindIndex(f => string.Equals(f.Name, p.Key, StringComparison.OrdinalIgnoreCase));
                string[] words = Words(Convert.ToString(p.Value, CultureInfo.InvariantCulture));
                if (index >= 0 && words.Length > 0)
                    given.Add(new KeyValuePair<int, string[]>(index, words));
            }
            if (given.Count == 0)
                throw Fault("No address was given to match.");
            List<KeyValuePair<short, LocatorAddress>> matches = new List<KeyValuePair<short, LocatorAddress>>();
            foreach (LocatorAddress candidate in locator.Addresses)
            {
                double common = 0, total = 0;
                foreach (KeyValuePair<int, string[]> field in given)
                {
                    string[] stored = Words(field.Key < candidate.Values.Count ? candidate.Values[field.Key] : "");
                    foreach (string word in field.Value)
                        if (Array.IndexOf(stored, word) >= 0)
                            common += 2;
                    total += field.Value.Length + stored.Length;
                }
                short score = (short)Math.Round(100 * common / total);
                if (score >= locator.MinScore)
                    matches.Add(new KeyValuePair<short, LocatorAddress>(score, candidate));
            }
            matches.Sort((a, b) => b.Key.CompareTo(a.Key));
            SpatialReference sr = SpatialReferences.Create(locator.Wkid);
            List<Record> records = matches.ConvertAll(m =>
            {
                List<object> values = new List<object> { new PointN { X = m.Value.X, Y = m.Value.Y, SpatialReference = sr }, m.Key, MatchAddress(m.Value) };
                for (int i = 0; i < locator.Fields.Count; i++)
                    values.Add(i < m.Value.Values.Count ? m.Value.Values[i] : "");
                return new Record { Values = values.ToArray() };
            });
            return new RecordSet { Fields = CandidateFields(locator), Records = records.ToArray() };
        }

        /// <summary>The stored address nearest to the location within "ReverseDistance" (meters), with its
        /// location as the last property.</summary>
        public PropertySet ReverseGeocode(PointN location, bool returnIntersection, PropertySet propMods)
        {
            Locator locator = Locator;
            int wkid = SpatialReferences.WkidOf(location.SpatialReference, locator.Wkid);
            double[] xy = SpatialReferences.Project(new[] { location.X, location.Y }, wkid, locator.Wkid);
            double maxDistance = 0;
            foreach (PropertySetProperty p in propMods == null ? new PropertySetProperty[0] : propMods.PropertyArray)
                if (p.Key == "ReverseDistance")
                    maxDistance = Convert.ToDouble(p.Value, CultureInfo.InvariantCulture);
            if (SpatialReferences.Create(locator.Wkid) is GeographicCoordinateSystem)
                maxDistance /= MetersPerDegree;
            LocatorAddress nearest = null;
            double best = double.MaxValue;
            foreach (LocatorAddress candidate in locator.Addresses)
            {
                double d = Math.Sqrt((candidate.X - xy[0]) * (candidate.X - xy[0]) + (candidate.Y - xy[1]) * (candidate.Y - xy[1]));
                if (d <= maxDistance && d < best)
                {
                    best = d;
                    nearest = candidate;
                }
            }
            if (nearest == null)
                throw Fault("No address was found within the distance of the location.");
            List<PropertySetProperty> properties = new List<PropertySetProperty>();
            for (int i = 0; i < locator.Fields.Count; i++)
                properties.Add(new PropertySetProperty { Key = locator.Fields[i].Name, Value = i < nearest.Values.Count ? nearest.Values[i] : "" });
            properties.Add(new PropertySetProperty { Key = "Shape", Value = new PointN { X = nearest.X, Y = nearest.Y, SpatialReference = SpatialReferences.Create(locator.Wkid) } });
            return new PropertySet { PropertyArray = properties.ToArray() };
        }

        /// <summary>The address fields a request gives, as the locator names them.</summary>
        internal Fields AddressFields(Locator locator)
        {
            return new Fields
            {
                FieldArray = locator.Fields.ConvertAll(f => new Field
                {
                    Name = f.Name, AliasName = string.IsNullOrEmpty(f.Alias) ? f.Name : f.Alias, Type = esriFieldType.esriFieldTypeString,
                    Length = 100, Required = f.Required, IsNullable = !f.Required
                }).ToArray()
            };
        }

        /// <summary>The fields of a candidate: its location, score, matched address and its address fields.</summary>
        internal Fields CandidateFields(Locator locator)
        {
            List<Field> fields = new List<Field>
            {
                new Field { Name = "Shape", AliasName = "Shape", Type = esriFieldType.esriFieldTypeGeometry,
                    GeometryDef = new GeometryDef { GeometryType = esriGeometryType.esriGeometryPoint, SpatialReference = SpatialReferences.Create(locator.Wkid) } },
                new Field { Name = "Score", AliasName = "Score", Type = esriFieldType.esriFieldTypeSmallInteger },
                new Field { Name = "Match_addr", AliasName = "Match_addr", Type = esriFieldType.esriFieldTypeString, Length = 255 }
            };
            fields.AddRange(AddressFields(locator).FieldArray);
            return new Fields { FieldArray = fields.ToArray() };
        }

        private static string MatchAddress(LocatorAddress address)
        {
            return string.Join(", ", address.Values.FindAll(v => !string.IsNullOrEmpty(v)).ToArray());
        }

        private static string[] Words(string text)
        {
            return Array.FindAll(Regex.Split((text ?? "").ToUpperInvariant(), "[^A-Z0-9]+"), w => w.Length > 0);
        }
    }
}
