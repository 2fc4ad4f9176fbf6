/*
 * Streams JSON text straight into a TextWriter, with no document tree. Callers open objects and
 * arrays, write members and close them in order, and each call emits its own punctuation at once.
 * Two counters check that property writes happen inside an object and that every close has a
 * matching open. In pretty mode a current-indent string grows and shrinks with nesting. Write*
 * methods emit a member with no leading comma, Append* methods put a comma first, and *Indented
 * variants start a new line; callers pick Write for a container's first member and Append for the
 * rest. Higher-level methods build geometries, fields, record sets, geoprocessing values, layer
 * trees and query, identify and find results from these primitives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Globalization;
using ESRI.ArcGIS.ADF.ArcGISServer;
using ESRI.ArcGIS.REST.Catalog;

namespace ESRI.ArcGIS.REST
{
  using Geometry = ESRI.ArcGIS.ADF.ArcGISServer.Geometry;
    /// <summary>
    /// Helper for JSON serialization
    /// </summary>
    internal class JsonWriter : IDisposable
    {
        #region Private Fields
        /// <summary>
        /// Stack to keep track if inside an object or array
        /// </summary>
        private int objectCount = 0, arrayCount = 0;

        /// <summary>
        /// Output writer
        /// </summary>
        private TextWriter writer;

        /// <summary>
        /// Pretty output
        /// </summary>
        private bool pretty = false;

        /// <summary>
        /// One nesting level's worth of spaces, built once in the constructor and added to or
        /// removed from curIndent as a unit.
        /// </summary>
        private string indent = "";
        /// <summary>
        /// Holds indent repeated once per open object or array in pretty mode; WriteIndentedLine
        /// writes it after each newline, so it sets how deep the next line sits.
        /// </summary>
        private string curIndent = "";
        #endregion

        #region Constructors
        /// <summary>
        /// Construct a writer
        /// </summary>
        /// <param name="writer">Where output goes</param>
        public JsonWriter(TextWriter writer, bool pretty, int indent)
        {
            // The TextWriter is kept, not wrapped, and Dispose closes it, so it belongs to this
            // writer from here on.
            this.writer = writer;
            this.pretty = pretty;
            // Builds the per-level indent as that many spaces; for example 4 gives four spaces,
            // while 0 or a negative count gives an empty string, so pretty output still breaks
            // lines but does not indent them.
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < indent; i++)
            {
                sb.Append(" ");
            }
            this.indent = sb.ToString();
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Writes only the brace: no newline and no comma. The caller positions it, and the indent
        /// grows so that any later WriteIndentedLine lands one level deeper.
        /// </summary>
        public void StartObject()
        {
            // The count is raised before anything is written, so the WriteProperty guards pass for
            // members of this object.
            objectCount++;
            writer.Write("{");
            if (pretty)
            {
                IncreaseIndent();
            }
        }

        /// <summary>
        /// The newline comes before the brace, so the brace sits at the enclosing container's
        /// indent and the contents sit one level deeper.
        /// </summary>
        public void StartObjectIndented()
        {
            WriteIndentedLine();
            StartObject();
        }

        /// <summary>
        /// Writes a comma, then a newline, then the brace. It is used for the second and later
        /// objects in a sequence, where the comma closes off the previous sibling.
        /// </summary>
        public void StartAppendObjectIndented()
        {
            AddSeparatorIndented();
            StartObject();
        }

        public void EndObject()
        {
            // Throws before anything changes, so an unmatched close leaves the output and the
            // counters as they were. This counter is separate from arrayCount, so it checks only
            // objects.
            if (objectCount < 1) throw new Exception("EndObject called with no matching StartObject");
            objectCount--;
            if (pretty)
            {
                // The indent is removed but no newline is written, so the brace follows the last
                // member on the same line; use EndObjectIndented to put it on a line of its own.
                DecreaseIndent();
            }
            writer.Write("}");
        }

        /// <summary>
        /// Same checks and counting as EndObject. The difference is that the indent shrinks before
        /// the newline, so the closing brace lines up with the line that opened the object.
        /// </summary>
        public void EndObjectIndented()
        {
            if (objectCount < 1) throw new Exception("EndObjectIndented called with no matching StartObject");
            objectCount--;
            if (pretty)
            {
                DecreaseIndent();
            }
            WriteIndentedLine();
            writer.Write("}");
        }

        /// <summary>
        /// Array counterpart of StartObject: only the bracket is written, and the indent grows in
        /// pretty mode.
        /// </summary>
        public void StartArray()
        {
            arrayCount++;
            writer.Write("[");
            if (pretty)
            {
                IncreaseIndent();
            }
        }

        /// <summary>
        /// Unlike StartObjectIndented, the bracket comes first and the newline after, so "[" stays
        /// on the current line and the first element starts on a new, deeper line.
        /// </summary>
        public void StartArrayIndented()
        {
            StartArray();
            WriteIndentedLine();
        }

        public void EndArray()
        {
            // Checks only arrayCount, so the guard holds only if objects and arrays are closed in
            // the order they were opened.
            if (arrayCount < 1) throw new Exception("EndArray called with no matching StartArray");
            arrayCount--;
            if (pretty)
            {
                DecreaseIndent();
            }
            writer.Write("]");
        }

        public void EndArrayIndented()
        {
            // Shrinks the indent before the newline so "]" lines up with the line that opened the
            // array.
            if (arrayCount < 1) throw new Exception("EndArrayIndented called with no matching StartArray");
            arrayCount--;
            if (pretty)
            {
                DecreaseIndent();
            }
            WriteIndentedLine();
            writer.Write("]");
        }

        /// <summary>
        /// Writes only the quoted name and the colon; the value must be written next by another
        /// call. The name is not escaped, so it must need no escaping. Pretty output gives "name" :
        /// and compact output gives "name":.
        /// </summary>
        public void StartProperty(string name)
        {
            // Pretty mode puts a space on both sides of the colon; compact output has none.
            if (pretty)
            {
                writer.Write(String.Format("\"{0}\" : ", name));
            }
            else
            {
                writer.Write(String.Format("\"{0}\":", name));
            }
        }

        /// <summary>
        /// A new line, then the name. Use it for the first member of an indented object.
        /// </summary>
        public void StartPropertyIndented(string name)
        {
            WriteIndentedLine();
            StartProperty(name);
        }

        /// <summary>
        /// Comma without a newline, so the name stays on the same line as the previous member.
        /// </summary>
        public void StartAppendProperty(string name)
        {
            AddSeparator();
            StartProperty(name);
        }

        /// <summary>
        /// Comma, newline, then the name. This is the usual way to start a later member whose value
        /// is then written by hand.
        /// </summary>
        public void StartAppendPropertyIndented(string name)
        {
            AddSeparatorIndented();
            StartProperty(name);
        }

        /// <summary>
        /// Write a property, automatically decides if quoted or not
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public void WriteProperty(string name, object value)
        {
            // Chooses how to write the value from its runtime type. Null becomes a bare null,
            // strings are escaped and quoted, and bools become true or false. Anything whose text
            // parses as a double is written as an unquoted number; for example a boxed int 42
            // gives "name":42. DateTime values become an RFC1123 string, and everything else
            // becomes its escaped ToString text, so an enum value comes out as its quoted member
            // name.
            if (objectCount < 1) throw new Exception("WriteProperty called outside of an object");
            if (value == null)
            {
                // The null literal is written without quotes and ends the call, so none of the
                // type tests below see a null value.
                WriteNullProperty(name);
                return;
            }

            //don't quote value if its type is constant in all cultures
            if (value is string)
            {
                WriteProperty(name, (string)value);
                return;
            }
            if (value is bool)
            {
                WriteProperty(name, (bool)value);
                return;
            }

            double d;
            // The parse uses the current culture on the value's text, but the double overload
            // writes with the invariant culture, so the number always comes out with a dot as its
            // decimal point.
            if (double.TryParse(value.ToString(), out d))
            {
                WriteProperty(name, d);
                return;
            }
            // Reached only when the text did not parse as a number; the DateTime overload writes
            // it as a quoted RFC1123 string.
            if (value is DateTime)
            {
                WriteProperty(name, (DateTime)value);
                return;
            }
            // Fallback for any other type: its ToString text, escaped and quoted.
            WriteProperty(name, value.ToString());
        }

        /// <summary>
        /// Newline first, then the same type-driven choice as the plain object overload.
        /// </summary>
        public void WritePropertyIndented(string name, object value)
        {
            WriteIndentedLine();
            WriteProperty(name, value);
        }

        /// <summary>
        /// Write a NULL valued property to the JSON output
        /// </summary>
        /// <param name="name"></param>
        public void WriteNullProperty(string name)
        {
            // Writes a bare null with the spaced colon form in both modes. It does not check
            // objectCount, so calling it outside an object is not caught here.
            writer.Write(String.Format("\"{0}\" : {1}", name, "null"));
        }

        /// <summary>
        /// The value goes through EncodeString, so quotes, backslashes, control characters, &lt;
        /// and &gt; are escaped. A null or empty string is written as "" rather than null.
        /// </summary>
        public void WriteProperty(string name, string value)
        {
            if (objectCount < 1) throw new Exception("WriteProperty called outside of an object");
            if (pretty)
            {
                writer.Write(string.Format("\"{0}\" : \"{1}\"", name, EncodeString(value)));
            }
            else
            {
                writer.Write(string.Format("\"{0}\":\"{1}\"", name, EncodeString(value)));
            }
        }

        public void WritePropertyIndented(string name, string value)
        {
            WriteIndentedLine();
            WriteProperty(name, value);
        }

        /// <summary>
        /// The int goes through string.Format with no culture argument, so the current culture
        /// formats it. It is never quoted.
        /// </summary>
        public void WriteProperty(string name, int value)
        {
            if (objectCount < 1) throw new Exception("WriteProperty called outside of an object");
            if (pretty)
            {
                writer.Write(string.Format("\"{0}\" : {1}", name, value));
            }
            else
            {
                writer.Write(string.Format("\"{0}\":{1}", name, value));
            }
        }

        public void WritePropertyIndented(string name, int value)
        {
            WriteIndentedLine();
            WriteProperty(name, value);
        }

        /// <summary>
        /// Boolean.ToString gives True or False; lowercasing turns these into the JSON literals
        /// true and false.
        /// </summary>
        public void WriteProperty(string name, bool value)
        {
            if (objectCount < 1) throw new Exception("WriteProperty called outside of an object");
            if (pretty)
            {
                writer.Write(string.Format("\"{0}\" : {1}", name, value.ToString().ToLower()));
            }
            else
            {
                writer.Write(string.Format("\"{0}\":{1}", name, value.ToString().ToLower()));
            }
        }

        public void WritePropertyIndented(string name, bool value)
        {
            WriteIndentedLine();
            WriteProperty(name, value);
        }

        /// <summary>
        /// Uses the invariant culture, so 1234.5 is written as 1234.5 even where the current
        /// culture uses a comma for decimals. The number is not quoted.
        /// </summary>
        public void WriteProperty(string name, double value)
        {
            if (objectCount < 1) throw new Exception("WriteProperty called outside of an object");
            if (pretty)
            {
                writer.Write(String.Format(CultureInfo.InvariantCulture, "\"{0}\" : {1}", name, value));
            }
            else
            {
                writer.Write(String.Format(CultureInfo.InvariantCulture, "\"{0}\":{1}", name, value));
            }
        }

        public void WritePropertyIndented(string name, double value)
        {
            WriteIndentedLine();
            WriteProperty(name, value);
        }

        /// <summary>
        /// Same as the four-argument overload with useEpochDates false, so date fields come out as
        /// text.
        /// </summary>
        public void WriteProperty(string name, object o, esriFieldType fieldType)
        {
            WriteProperty(name, o, fieldType, false);
        }

        public void WriteProperty(string name, object o, esriFieldType fieldType, bool useEpochDates)
        {
            // Checks for null before the field type, so a null in any column, including a date
            // column, comes out as null.
            if (o == null)
            {
                WriteNullProperty(name);
                return;
            }
            switch (fieldType)
            {
                // All integer, OID and floating field types are written unquoted with the
                // invariant culture; the value must be numeric, because WriteNumericProperty
                // writes whatever it gets without quoting it.
                case esriFieldType.esriFieldTypeOID:
                case esriFieldType.esriFieldTypeSmallInteger:
                case esriFieldType.esriFieldTypeInteger:
                case esriFieldType.esriFieldTypeSingle:
                case esriFieldType.esriFieldTypeDouble:
                    WriteNumericProperty(name, o);
                    break;
                case esriFieldType.esriFieldTypeDate:
                    // With epoch dates on, the value must be a boxed DateTime or the cast throws
                    // InvalidCastException; it is then written as an unquoted millisecond count.
                    if (useEpochDates && o != null)
                    {
                        DateTime dt = (DateTime)o;
                        double epoch = RestUtils.ToMillisecondsSinceEpoch(dt);
                        WriteNumericProperty(name, epoch); //number of milliseconds since 12:00 AM January 1, 1970
                    }
                    else
                    {
                        // Without epoch dates the value's own ToString text is written quoted, so
                        // for a DateTime the format follows the current culture.
                        WriteProperty(name, o.ToString());
                    }
                    break;
                default:
                    // String, GUID, blob and every other field type not listed above are quoted
                    // through their ToString text.
                    WriteProperty(name, o.ToString());
                    break;
            }
        }

        public void WritePropertyIndented(string name, object o, esriFieldType fieldType, bool useEpochDates)
        {
            WriteIndentedLine();
            WriteProperty(name, o, fieldType, useEpochDates);
        }

        public void WritePropertyIndented(string name, object o, esriFieldType fieldType)
        {
            WritePropertyIndented(name, o, fieldType, false);
        }

        /// <summary>
        /// Private helper used only for numeric field values and epoch dates. Formatting the boxed
        /// value with the invariant culture keeps a dot as the decimal separator, and the value is
        /// never quoted.
        /// </summary>
        private void WriteNumericProperty(string name, object value)
        {
            if (objectCount < 1) throw new Exception("WriteProperty called outside of an object");
            if (pretty)
            {
                writer.Write(string.Format(CultureInfo.InvariantCulture, "\"{0}\" : {1}", name, value));
            }
            else
            {
                writer.Write(string.Format(CultureInfo.InvariantCulture, "\"{0}\":{1}", name, value));
            }

        }

        //date values are written formatted as RFC1123
        public void WritePropertyIndented(string name, DateTime time)
        {
            WriteIndentedLine();
            WriteProperty(name, time);
        }

        /// <summary>
        /// The "R" format gives the RFC1123 pattern, which is then quoted and escaped by the string
        /// overload.
        /// </summary>
        public void WriteProperty(string name, DateTime time)
        {
            WriteProperty(name, time.ToString("R"));
        }

        /// <summary>
        /// Checks the guard before writing the comma, so a call outside an object throws without
        /// leaving a dangling separator in the output.
        /// </summary>
        public void AppendProperty(string name, string value)
        {
            if (objectCount < 1) throw new Exception("AppendProperty called outside of an object");
            AddSeparator();
            WriteProperty(name, value);
        }

        /// <summary>
        /// Comma, newline and indent, then the member. Used for every member after the first in
        /// indented objects.
        /// </summary>
        public void AppendPropertyIndented(string name, string value)
        {
            if (objectCount < 1) throw new Exception("AppendProperty called outside of an object");
            AddSeparatorIndented();
            WriteProperty(name, value);
        }

        /// <summary>
        /// Int form of the comma-prefixed member on the same line.
        /// </summary>
        public void AppendProperty(string name, int value)
        {
            if (objectCount < 1) throw new Exception("AppendProperty called outside of an object");
            AddSeparator();
            WriteProperty(name, value);
        }

        /// <summary>
        /// Int form of the comma-and-newline member.
        /// </summary>
        public void AppendPropertyIndented(string name, int value)
        {
            if (objectCount < 1) throw new Exception("AppendProperty called outside of an object");
            AddSeparatorIndented();
            WriteProperty(name, value);
        }

        /// <summary>
        /// Bool form of the comma-prefixed member on the same line.
        /// </summary>
        public void AppendProperty(string name, bool value)
        {
            if (objectCount < 1) throw new Exception("AppendProperty called outside of an object");
            AddSeparator();
            WriteProperty(name, value);
        }

        /// <summary>
        /// Bool form of the comma-and-newline member.
        /// </summary>
        public void AppendPropertyIndented(string name, bool value)
        {
            if (objectCount < 1) throw new Exception("AppendProperty called outside of an object");
            AddSeparatorIndented();
            WriteProperty(name, value);
        }

        /// <summary>
        /// Double form of the comma-prefixed member on the same line, written with the invariant
        /// culture.
        /// </summary>
        public void AppendProperty(string name, double value)
        {
            if (objectCount < 1) throw new Exception("AppendProperty called outside of an object");
            AddSeparator();
            WriteProperty(name, value);
        }

        /// <summary>
        /// Double form of the comma-and-newline member.
        /// </summary>
        public void AppendPropertyIndented(string name, double value)
        {
            if (objectCount < 1) throw new Exception("AppendProperty called outside of an object");
            AddSeparatorIndented();
            WriteProperty(name, value);
        }

        /// <summary>
        /// Writes the comma and newline, then the DateTime as a quoted RFC1123 string.
        /// </summary>
        public void AppendPropertyIndented(string name, DateTime time)
        {
            if (objectCount < 1) throw new Exception("AppendProperty called outside of an object");
            AddSeparatorIndented();
            WriteProperty(name, time);
        }

        /// <summary>
        /// Has no guard of its own; the separator is written before any check. The value is typed
        /// by the field type, with dates written as text.
        /// </summary>
        public void AppendPropertyIndented(string name, object o, esriFieldType fieldType)
        {
            AddSeparatorIndented();
            WriteProperty(name, o, fieldType);
        }

        /// <summary>
        /// Has no guard before the separator. The value's type is chosen at runtime by the object
        /// overload.
        /// </summary>
        public void AppendPropertyIndented(string name, object value)
        {
            AddSeparatorIndented();
            WriteProperty(name, value);
        }

        /// <summary>
        /// Pretty mode adds a space after the comma, so the indented forms leave ", " at the end of
        /// the line before the newline.
        /// </summary>
        internal void AddSeparator()
        {
            writer.Write(",");
            if (pretty)
            {
                writer.Write(" ");
            }
        }

        internal void AddSeparatorIndented()
        {
            AddSeparator();
            WriteIndentedLine();
        }

        /// <summary>
        /// Adds one level; called only in pretty mode, together with the matching open-count
        /// increment.
        /// </summary>
        private void IncreaseIndent()
        {
            curIndent += indent;
        }

        private void DecreaseIndent()
        {
            // Drops one level from the end. It relies on opens and closes being paired in pretty
            // mode; if curIndent were already empty, Substring would throw
            // ArgumentOutOfRangeException.
            curIndent = curIndent.Substring(0, curIndent.Length - indent.Length);
        }

        public void WriteIndentedLine()
        {
            // Does nothing in compact mode, which is why compact output is a single line with no
            // line breaks.
            if (pretty)
            {
                writer.WriteLine();
                writer.Write(curIndent);
            }
        }

        public void WriteArrayProperty<T>(string name, IEnumerable<T> values)
        {
            // Writes name : array, always starting on a new line. A null or empty sequence gives a
            // compact []; otherwise "[" is followed by each element on its own line. Null elements
            // become null. How every other element is written is fixed by the first non-null
            // element: unquoted number, escaped string, or quoted ToString text.
            if (objectCount < 1) throw new Exception("WriteArrayProperty called outside of an object");
            StartPropertyIndented(name);
            if (values != null)
            {
                double d;
                bool foundFirst = false;
                bool isFirstTryParse = false;
                bool isFirstString = false;
                // Stays true until the first element is seen. The array is opened lazily so that
                // an empty sequence can still be written as [] with no line breaks.
                bool first = true;
                foreach (T e in values)
                {
                    if (first)
                    {
                        // The first element opens the array; every later one is preceded by a
                        // comma and a new line.
                        StartArrayIndented();
                    }
                    else
                    {
                        AddSeparatorIndented();
                    }

                    if (e == null)
                    {
                        //if e is null, null must be written
                        writer.Write("null");
                    }
                    else
                    {
                        // The first non-null element decides how every element is formatted. If
                        // the first element is not a string and looks numeric, every element is
                        // written unquoted.
                        if (!foundFirst) // the type of the first element decides how all elements are written
                        {
                            // A string never takes the numeric path even if it looks like a
                            // number, so a list of "007" stays quoted. A List<int> such as 1, 2
                            // gives [1, 2] unquoted.
                            isFirstTryParse = !(e is string) && double.TryParse(e.ToString(), out d);
                            // Compares the exact runtime type. When this matches, later elements
                            // are cast to string for escaping, so they must be strings too.
                            isFirstString = (e.GetType() == typeof(string));
                            foundFirst = true;
                        }
                        if (isFirstTryParse)
                        {
                            // Invariant formatting keeps the decimal point a dot for doubles and
                            // decimals.
                            writer.Write(String.Format(CultureInfo.InvariantCulture, "{0}", e));
                        }
                        else if (isFirstString)
                        {
                            writer.Write(String.Format("\"{0}\"", EncodeString((string)(object)e)));
                        }
                        else
                        {
                            // Any other type is quoted through its ToString text without escaping;
                            // an enum list, for example, gives quoted member names.
                            writer.Write(String.Format("\"{0}\"", e));
                        }
                    }

                    first = false;
                }
                // Still true means the enumeration yielded nothing, so the array was never opened
                // and an empty [] is written instead.
                if (first == true)
                {
                    StartArray();
                    EndArray();
                }
                else
                {
                    EndArrayIndented();
                }
            }
            else
            {
                StartArray();
                EndArray();
            }
        }

        public void AppendArrayProperty<T>(string name, IEnumerable<T> values)
        {
            // Writes a plain comma; WriteArrayProperty then supplies the newline through
            // StartPropertyIndented.
            if (objectCount < 1) throw new Exception("WriteArrayProperty called outside of an object");
            AddSeparator();
            WriteArrayProperty<T>(name, values);
        }

        /// <summary>
        /// Writes name : { key : value, ... } with each pair on its own line. Keys are cast to
        /// string and values go through the runtime-typed object overload, so numeric-looking
        /// values come out unquoted. properties and its PropertyArray must be non-null, because
        /// Length is read directly.
        /// </summary>
        internal void WritePropertySetProperty(string name, PropertySet properties)
        {
            if (objectCount < 1) throw new Exception("WriteArrayProperty called outside of an object");
            PropertySetProperty[] props = properties.PropertyArray;
            StartPropertyIndented(name);
            StartObject();
            if (props.Length > 0)
            {
                for (int index = 0; index < props.Length; index++)
                {
                    // A plain comma is enough here, because WritePropertyIndented starts the next
                    // pair on a new line.
                    if (index > 0) AddSeparator();
                    WritePropertyIndented((string)props[index].Key, props[index].Value);
                }
            }
            // An empty property array gives "{" and a closing brace on the next line, with no
            // members.
            EndObjectIndented();
        }

        internal void AppendPropertySetProperty(string name, PropertySet properties)
        {
            if (objectCount < 1) throw new Exception("AppendPropertySetProperty called outside of an object");
            AddSeparator();
            WritePropertySetProperty(name, properties);
        }

        /// <summary>
        /// Writes name : [ ... ] with each service as a compact {"name":...,"type":...} on its own
        /// line. The name has no leading newline, so the caller places it; the Append form supplies
        /// comma and newline. services must be non-null, and an empty list gives [ followed by a
        /// new line and ].
        /// </summary>
        internal void WriteServiceDescriptionsProperty(string name, List<ServiceInfo> services)
        {
            if (objectCount < 1) throw new Exception("WriteServiceDescriptionProperty called outside of an object");
            StartProperty(name);
            StartArrayIndented();
            if (services.Count > 0)
            {
                for (int i = 0; i < services.Count; i++)
                {
                    // Comma and newline between services only, so there is no trailing comma after
                    // the last one.
                    if (i > 0) AddSeparatorIndented();
                    StartObject();
                    WriteProperty("name", services[i].Name);
                    AppendProperty("type", services[i].Type);
                    EndObject();
                }
            }
            EndArrayIndented();
        }

        internal void AppendServiceDescriptionsProperty(string name, List<ServiceInfo> services)
        {
            if (objectCount < 1) throw new Exception("AppendServiceDescriptionProperty called outside of an object");
            AddSeparatorIndented();
            WriteServiceDescriptionsProperty(name, services);
        }

        /// <summary>
        /// Flattens a layer tree into one array. Each node is followed by all of its descendants,
        /// and nodes are linked only through parentLayerId and subLayerIds.
        /// </summary>
        internal void WriteMapLayerInfosProperty(string name, List<ESRI.ArcGIS.REST.MapServer.LayerNode> layers)
        {
            if (objectCount < 1) throw new Exception("WriteMapLayerInfosProperty called outside of an object");
            StartProperty(name);
            StartArrayIndented();
            WriteLayerNodes(layers);
            EndArrayIndented();
        }

        private void WriteLayerNodes(List<ESRI.ArcGIS.REST.MapServer.LayerNode> layers)
        {
            // A null or empty list writes nothing between the brackets.
            if (layers != null && layers.Count > 0)
            {
                bool isFirst = true;

                foreach (ESRI.ArcGIS.REST.MapServer.LayerNode layer in layers)
                {
                    // The first top-level node is written bare and the rest get a leading comma;
                    // descendants are handled inside WriteLayerNode.
                    if (!isFirst)
                    {
                        AppendLayerNode(layer);
                    }
                    else
                    {
                        WriteLayerNode(layer);
                    }
                    isFirst = false;
                }
            }
        }

        private void AppendLayerNode(ESRI.ArcGIS.REST.MapServer.LayerNode layer)
        {
            AddSeparatorIndented();
            WriteLayerNode(layer);
        }

        /// <summary>
        /// Writes one node's object, then each child in turn, depth first, so a parent always comes
        /// before its subtree. For root A with children B and C, where B has child D, the order is
        /// A, B, D, C. Each child gets a leading comma through AppendLayerNode.
        /// </summary>
        private void WriteLayerNode(ESRI.ArcGIS.REST.MapServer.LayerNode layer)
        {
            MapLayerInfo info = layer.MapLayerInfo;
            StartObject();
            WritePropertyIndented("id", layer.LayerID);
            AppendPropertyIndented("name", info.Name);
            AppendPropertyIndented("parentLayerId", info.ParentLayerID);
            // A node without a LayerDescription is reported as not visible by default.
            AppendPropertyIndented("defaultVisibility", layer.LayerDescription != null ? layer.LayerDescription.Visible : false);
            StartAppendPropertyIndented("subLayerIds");
            // A leaf gets a literal null instead of an empty array; other nodes get a compact
            // array of their direct children's ids only.
            if (layer.Children.Count == 0)
            {
                writer.Write("null");
            }
            else
            {
                bool first = true;
                StartArray();
                foreach (ESRI.ArcGIS.REST.MapServer.LayerNode child in layer.Children)
                {
                    if (!first) AddSeparator();
                    // Ids are written through TextWriter.Write, unquoted and on the same line.
                    writer.Write(child.LayerID);
                    first = false;
                }
                EndArray();
            }
            // The node's object is closed before its children are written, so the children are its
            // siblings in the flat array, not nested inside it.
            EndObjectIndented();
            foreach (ESRI.ArcGIS.REST.MapServer.LayerNode child in layer.Children)
            {
                AppendLayerNode(child);
            }
        }

        internal void AppendMapLayerInfosProperty(string name, List<ESRI.ArcGIS.REST.MapServer.LayerNode> layers)
        {
            if (objectCount < 1) throw new Exception("AppendMapLayerInfosProperty called outside of an object");
            AddSeparatorIndented();
            WriteMapLayerInfosProperty(name, layers);
        }

        internal void WriteSpatialReferenceProperty(string name, SpatialReference spatialReference)
        {
            // A null spatial reference writes nothing at all, not even the name. The Append form
            // relies on this to skip its separator.
            if (objectCount < 1) throw new Exception("WriteSpatialReferenceProperty called outside of an object");
            if (spatialReference == null)
            {
                return;
            }
            StartProperty(name);
            StartObject();
            // A well-known ID takes priority. WKT is used only when no WKID is specified and the
            // text is non-empty; if neither is available, an empty object is written.
            if (spatialReference.WKIDSpecified)
            {
                WritePropertyIndented("wkid", spatialReference.WKID);
            }
            else if (!String.IsNullOrEmpty(spatialReference.WKT))
            {
                WritePropertyIndented("wkt", spatialReference.WKT);
            }
            EndObjectIndented();
        }

        internal void WriteSpatialReferencePropertyIndented(string name, SpatialReference spatialReference)
        {
            WriteIndentedLine();
            WriteSpatialReferenceProperty(name, spatialReference);
        }

        internal void AppendSpatialReferenceProperty(string name, SpatialReference spatialReference)
        {
            if (objectCount < 1) throw new Exception("AppendSpatialReferenceProperty called outside of an object");
            // Returns before the separator, so an absent reference leaves no dangling comma.
            // Callers can therefore append it unconditionally.
            if (spatialReference == null)
            {
                return;
            }
            if (spatialReference != null)
            {
                AddSeparatorIndented();
                WriteSpatialReferenceProperty(name, spatialReference);
            }
        }

        internal void WriteExtentProperty(string name, EnvelopeN extent)
        {
            // A null name writes a bare object, which is how WriteExtentArrayProperty writes array
            // elements. extent itself must be non-null.
            if (objectCount < 1) throw new Exception("WriteExtentProperty called outside of an object");
            if (name != null)
            {
                StartProperty(name);
            }
            StartObject();
            WritePropertyIndented("xmin", extent.XMin);
            AppendPropertyIndented("ymin", extent.YMin);
            AppendPropertyIndented("xmax", extent.XMax);
            AppendPropertyIndented("ymax", extent.YMax);
            // Omitted entirely when the envelope has no spatial reference, so such an extent has
            // just the four bounds.
            AppendSpatialReferenceProperty("spatialReference", extent.SpatialReference);
            EndObjectIndented();
        }

        internal void AppendExtentProperty(string name, EnvelopeN extent)
        {
            if (objectCount < 1) throw new Exception("AppendExtentProperty called outside of an object");
            AddSeparatorIndented();
            WriteExtentProperty(name, extent);
        }

        internal void WriteTileCacheInfoProperty(string name, TileCacheInfo tileCacheInfo, TileImageInfo tileImageInfo)
        {
            // Writes the tile scheme: rows, cols, dpi, format, compressionQuality, origin,
            // spatialReference and lods. TileOrigin must be a PointN, or the cast throws
            // InvalidCastException, and LODInfos must be non-null.
            if (objectCount < 1) throw new Exception("WriteExtentProperty called outside of an object");

            PointN point = (PointN)tileCacheInfo.TileOrigin;

            StartProperty(name);
            StartObject();
            WritePropertyIndented("rows", tileCacheInfo.TileRows);
            AppendPropertyIndented("cols", tileCacheInfo.TileCols);
            AppendPropertyIndented("dpi", tileCacheInfo.DPI);
            AppendPropertyIndented("format", tileImageInfo.CacheTileFormat);
            AppendPropertyIndented("compressionQuality", tileImageInfo.CompressionQuality);
            // The origin is written as a nested object, not through WritePointProperty, so its
            // members follow the same append pattern as the outer object.
            StartAppendPropertyIndented("origin");
            StartObject();
            WritePropertyIndented("x", point.X);
            AppendPropertyIndented("y", point.Y);
            AppendSpatialReferenceProperty("spatialReference", point.SpatialReference);
            EndObjectIndented();
            AppendSpatialReferenceProperty("spatialReference", tileCacheInfo.SpatialReference);
            StartAppendPropertyIndented("lods");
            StartArrayIndented();
            // The first level of detail is written bare and each later one gets a comma and a new
            // line; an empty LODInfos array gives an empty lods list.
            for (int i = 0; i < tileCacheInfo.LODInfos.Length; i++)
            {
                if (i == 0) WriteLOD(tileCacheInfo.LODInfos[i]);
                else AppendLOD(tileCacheInfo.LODInfos[i]);
            }
            EndArrayIndented();
            EndObjectIndented();
        }

        internal void AppendTileCacheInfoProperty(string name, TileCacheInfo tileCacheInfo, TileImageInfo tileImageInfo)
        {
            if (objectCount < 1) throw new Exception("AppendTileCacheInfoProperty called outside of an object");
            AddSeparatorIndented();
            WriteTileCacheInfoProperty(name, tileCacheInfo, tileImageInfo);
        }

        /// <summary>
        /// Each level of detail is one compact object of level, resolution and scale on a single
        /// line.
        /// </summary>
        private void WriteLOD(LODInfo lodInfo)
        {
            StartObject();
            WriteProperty("level", lodInfo.LevelID);
            AppendProperty("resolution", lodInfo.Resolution);
            AppendProperty("scale", lodInfo.Scale);
            EndObject();
        }

        private void AppendLOD(LODInfo lodInfo)
        {
            AddSeparatorIndented();
            WriteLOD(lodInfo);
        }

        public void WriteFieldsProperty(string name, Fields fields)
        {
            // Shorthand that leaves the required flag out of each field.
            WriteFieldsProperty(name, fields, false);
        }

        public void WriteFieldsProperty(string name, Fields fields, bool includeRequiredProperty)
        {
            // Writes only the name with no leading newline; the Append forms supply the comma and
            // newline. A null Fields or FieldArray gives [].
            StartProperty(name);
            if (fields != null && fields.FieldArray != null)
            {
                StartArrayIndented();
                for (int i = 0; i < fields.FieldArray.Length; i++)
                {
                    Field field = fields.FieldArray[i];
                    if (i > 0) AddSeparatorIndented();
                    StartObject();
                    WriteProperty("name", field.Name);
                    // The type is written as its enum member name, such as esriFieldTypeString,
                    // rather than its numeric value.
                    AppendProperty("type", Enum.GetName(typeof(esriFieldType), field.Type));
                    // An empty or null alias falls back to the field name, so alias is never blank
                    // unless the name is.
                    AppendProperty("alias", !string.IsNullOrEmpty(field.AliasName) ? field.AliasName : field.Name);
                    // The required flag is written only on request, so the same method serves
                    // outputs with and without it.
                    if (includeRequiredProperty)
                    {
                        AppendProperty("required", field.Required);
                    }
                    EndObject();
                }
                EndArrayIndented();
            }
            else
            {
                StartArray();
                EndArray();
            }
        }

        public void AppendFieldsProperty(string name, Fields fields, bool includeRequiredProperty)
        {
            AddSeparatorIndented();
            WriteFieldsProperty(name, fields, includeRequiredProperty);
        }

        public void AppendFieldsProperty(string name, Fields fields)
        {
            AddSeparatorIndented();
            WriteFieldsProperty(name, fields);
        }

        public void WriteMapLayerInfoProperty(string name, MapLayerInfo mapLayerInfo)
        {
            // Writes name followed by either null or a compact {"id":...,"name":...}.
            StartProperty(name);
            WriteMapLayerInfo(mapLayerInfo);
        }

        private void WriteMapLayerInfo(MapLayerInfo mapLayerInfo)
        {
            // A missing info gives a literal null instead of an object.
            if (mapLayerInfo == null)
            {
                writer.Write("null");
                return;
            }
            StartObject();
            WriteProperty("id", mapLayerInfo.LayerID);
            AppendProperty("name", mapLayerInfo.Name);
            EndObject();
        }

        public void AppendMapLayerInfoProperty(string name, MapLayerInfo mapLayerInfo)
        {
            AddSeparatorIndented();
            WriteMapLayerInfoProperty(name, mapLayerInfo);
        }

        /// <summary>
        /// list must be non-null. An empty list gives [], and otherwise each entry, possibly null,
        /// is written on its own line.
        /// </summary>
        internal void WriteMapLayerInfoArrayProperty(string name, List<MapLayerInfo> list)
        {
            StartProperty(name);
            if (list.Count > 0)
            {
                StartArrayIndented();
                for (int i = 0; i < list.Count; i++)
                {
                    if (i != 0) AddSeparatorIndented();
                    WriteMapLayerInfo(list[i]);
                }
                EndArrayIndented();
            }
            else
            {
                StartArray();
                EndArray();
            }
        }

        private void WriteGPParameterInfo(GPParameterInfo info)
        {
            //dataType, defaultValue, description, direction, displayName, name, parameterType
            StartObjectIndented();
            // Writes one parameter as an indented object: name, dataType, displayName, direction,
            // defaultValue, parameterType, category and choicelist. Enums are written as their
            // member names. The default value goes through WriteGPValueProperty, which handles
            // nulls and structured values.
            WritePropertyIndented("name", info.Name);
            AppendPropertyIndented("dataType", info.DataType);
            AppendPropertyIndented("displayName", info.DisplayName);
            AppendPropertyIndented("direction", Enum.GetName(typeof(esriGPParameterDirection), info.Direction));
            AppendGPValueProperty("defaultValue", info.Value);
            AppendPropertyIndented("parameterType", Enum.GetName(typeof(esriGPParameterType), info.ParamType));
            AppendPropertyIndented("category", info.Category);

            // Copies any choices into a list so that a null ChoiceList still produces an empty
            // choicelist array instead of omitting the member.
            List<string> choices = new List<string>();
            if (info.ChoiceList != null)
            {
                choices.AddRange(info.ChoiceList);
            }
            AppendArrayProperty<string>("choicelist", choices);

            EndObjectIndented();
        }

        internal void AppendMapLayerInfoArrayProperty(string name, List<MapLayerInfo> list)
        {
            AddSeparatorIndented();
            WriteMapLayerInfoArrayProperty(name, list);
        }

        internal void WriteGPParameters(string name, GPParameterInfo[] parameters)
        {
            // Writes name : [ ... ]. Each parameter object opens on its own line, so only a plain
            // comma is needed between them. Null or empty input gives [].
            StartProperty(name);
            if (parameters != null && parameters.Length > 0)
            {
                StartArray();
                for (int i = 0; i < parameters.Length; i++)
                {
                    if (i != 0) AddSeparator();
                    WriteGPParameterInfo(parameters[i]);
                }
                EndArrayIndented();
            }
            else
            {
                StartArray();
                EndArray();
            }
        }

        internal void AppendGPParameters(string name, GPParameterInfo[] parameters)
        {
            AddSeparatorIndented();
            WriteGPParameters(name, parameters);
        }

        public void WriteGPValueProperty(string name, GPValue gpValue)
        {
            // Chooses the JSON shape from the value's runtime type, and the first matching test
            // wins. A null or unrecognized value becomes an empty string. Scalars become plain
            // members, while linear units, files, rasters and record sets become nested objects.
            // Every branch starts on a new line, which AppendGPValueProperty relies on.
            if (gpValue == null)
            {
                WritePropertyIndented(name, "");
            }
            else if (gpValue is GPString)
            {
                WritePropertyIndented(name, ((GPString)gpValue).Value);
            }
            else if (gpValue is GPBoolean)
            {
                WritePropertyIndented(name, ((GPBoolean)gpValue).Value);
            }
            else if (gpValue is GPDouble)
            {
                WritePropertyIndented(name, ((GPDouble)gpValue).Value);
            }
            else if (gpValue is GPLong)
            {
                WritePropertyIndented(name, ((GPLong)gpValue).Value);
            }
            else if (gpValue is GPDate)
            {
                // The date is written through its ToString text, so its format follows the current
                // culture; it is quoted, not an epoch number.
                WritePropertyIndented(name, ((GPDate)gpValue).Value.ToString());
            }
            else if (gpValue is GPLinearUnit)
            {
                // A linear unit becomes {"distance": value, "units": unit member name}.
                GPLinearUnit gpLinearUnit = (GPLinearUnit)gpValue;
                StartPropertyIndented(name);
                StartObject();
                WritePropertyIndented("distance", gpLinearUnit.Value);
                AppendPropertyIndented("units", System.Enum.GetName(typeof(esriUnits), gpLinearUnit.Units));
                EndObjectIndented();
            }
            else if (gpValue is GPDataFile)
            {
                StartPropertyIndented(name);
                StartObject();
                GPDataFile t = (GPDataFile)gpValue;
                // A file value always has a url member; it is the empty string when there is no
                // data or no URL. This object is written compactly.
                if (t.Data != null && !string.IsNullOrEmpty(t.Data.URL))
                {
                    WriteProperty("url", t.Data.URL);
                }
                else
                {
                    WriteProperty("url", "");
                }
                EndObject();
            }
            else if (gpValue is GPRasterData)
            {
                // Raster values add the format after the url and are written indented.
                GPRasterData t = (GPRasterData)gpValue;
                StartPropertyIndented(name);
                StartObject();
                if (t.Data != null && !string.IsNullOrEmpty(t.Data.URL))
                {
                    WritePropertyIndented("url", t.Data.URL);
                }
                else
                {
                    WritePropertyIndented("url", "");
                }
                AppendPropertyIndented("format", t.Format);
                EndObjectIndented();
            }
            else if (gpValue is GPRasterDataLayer)
            {
                GPRasterDataLayer t = (GPRasterDataLayer)gpValue;
                StartPropertyIndented(name);
                StartObject();
                if (t.Data != null && !string.IsNullOrEmpty(t.Data.URL))
                {
                    WritePropertyIndented("url", t.Data.URL);
                }
                else
                {
                    WritePropertyIndented("url", "");
                }
                AppendPropertyIndented("format", t.Format);
                EndObjectIndented();
            }
            else if (gpValue is GPFeatureRecordSetLayer)
            {
                // Record-set values become an object holding only schema members: geometryType,
                // spatialReference and the fields lists. No features are written.
                StartPropertyIndented(name);
                StartObject();
                WriteGPRecordSetProperties(((GPFeatureRecordSetLayer)gpValue).RecordSet);
                EndObjectIndented();
            }
            else if (gpValue is GPRecordSet)
            {
                StartPropertyIndented(name);
                StartObject();
                WriteGPRecordSetProperties(((GPRecordSet)gpValue).RecordSet);
                EndObjectIndented();
            }
            else
            {
                WritePropertyIndented(name, "");
            }
        }

        public void AppendGPValueProperty(string name, GPValue gpValue)
        {
            // Only a comma is needed, because every branch of WriteGPValueProperty starts with a
            // newline.
            AddSeparator();
            WriteGPValueProperty(name, gpValue);
        }

        private void WriteGPRecordSetProperties(ESRI.ArcGIS.ADF.ArcGISServer.RecordSet rs)
        {
            //fix for 9.3.0 bug - recordset "Fields" property is always lowercase
            //create "deprecated" property with capital F
            if (rs != null && rs.Fields != null && rs.Fields.FieldArray != null)
            {
                // In pretty mode the deprecation note is the first member, so everything after it
                // must be appended with a comma.
                if (pretty)
                {
                    WriteDeprecatedProperty("Fields", RestUtils.GetString("Rest_DeprecatedFields"));
                }

                // Only the first geometry field is used; the loop stops at it. A record set
                // without one gets no geometryType or spatialReference.
                bool hasGeom = false;
                foreach (Field f in rs.Fields.FieldArray)
                {
                    if (f.Type == esriFieldType.esriFieldTypeGeometry)
                    {
                        if (pretty)
                        {
                            // Pretty output already has the DEPRECATED member before this, so a
                            // comma is needed. Compact output has nothing before it, so the member
                            // is written bare.
                            AppendPropertyIndented("geometryType", Enum.GetName(typeof(esriGeometryType), f.GeometryDef.GeometryType));
                        }
                        else
                        {
                            WritePropertyIndented("geometryType", Enum.GetName(typeof(esriGeometryType), f.GeometryDef.GeometryType));
                        }
                        AppendSpatialReferenceProperty("spatialReference", f.GeometryDef.SpatialReference);
                        hasGeom = true;
                        break;
                    }
                }
                // The capital-F Fields property needs a separator only if geometryType or the
                // deprecated block was written before it. Lowercase fields always follows it.
                if (hasGeom || pretty)
                {
                    AppendFieldsProperty("Fields", rs.Fields);
                }
                else
                {
                    WriteFieldsProperty("Fields", rs.Fields);
                }
                // The same field list is written a second time under the lowercase name, so the
                // output carries both Fields and fields.
                AppendFieldsProperty("fields", rs.Fields);
            }
        }

        public void AppendFieldAliasesProperty(string name, Field[] fields, List<int> indices)
        {
            // Writes a comma and newline, then the fieldAliases object.
            AddSeparatorIndented();
            WriteFieldAliasesProperties(name, fields, indices);
        }

        private void WriteFieldAliasesProperties(string name, Field[] fields, List<int> indices)
        {
            //Writes a single JsonObject with name/value pairs. There are no square brackets.
            StartProperty(name);
            // Maps each selected field's name to its alias, falling back to the name when the
            // alias is empty. indices picks the fields and their order. fields may be null, which
            // gives an empty object, but indices must be non-null and within range.
            StartObject();
            if (fields != null)
            {
                for (int i = 0; i < indices.Count; i++)
                {
                    // A plain comma suffices because each pair starts on its own line.
                    if (i > 0) AddSeparator();
                    Field field = fields[indices[i]];
                    WritePropertyIndented(field.Name, !string.IsNullOrEmpty(field.AliasName) ? field.AliasName : field.Name);
                }
            }
            EndObjectIndented();
        }

        public void WriteQueryResult(RecordSet recordSet, string displayField, int geometryFieldIndex, List<int> attributeIndices)
        {
            // Writes members into an object the caller has already opened, with displayFieldName
            // first and unprefixed. So no member may have been written before this call.
            WritePropertyIndented("displayFieldName", displayField);

            // records stays null when there is no record set; the features branch below tests
            // recordSet.Records again before using it.
            Record[] records = (recordSet != null) ? recordSet.Records : null;
            Field[] allFields = null;

            if (recordSet != null && recordSet.Fields != null)
            {
                allFields = recordSet.Fields.FieldArray;
            }
            AppendFieldAliasesProperty("fieldAliases", allFields, attributeIndices);

            // A geometry index of -1 means no geometry. Any other index requires field metadata,
            // because allFields is read at that index.
            if (geometryFieldIndex > -1)
            {
                AppendPropertyIndented("geometryType", Enum.GetName(typeof(esriGeometryType), allFields[geometryFieldIndex].GeometryDef.GeometryType));
                AppendSpatialReferenceProperty("spatialReference", allFields[geometryFieldIndex].GeometryDef.SpatialReference);
            }

            StartAppendPropertyIndented("features");
            if (recordSet != null && recordSet.Records != null)
            {
                // Each feature is {"attributes": {...}, "geometry": ...}, and features are
                // separated by a plain comma because each one opens on a new line.
                StartArray();
                for (int iRecord = 0; iRecord < records.Length; iRecord++)
                {
                    if (iRecord > 0) AddSeparator();
                    object[] fields = records[iRecord].Values;

                    StartObjectIndented();
                    StartPropertyIndented("attributes");
                    StartObject();
                    // Only the attribute columns listed by attributeIndices are written, in that
                    // order; for example, indices 2 then 0 give field 2's member before field 0's.
                    // Values are typed by field type, with dates written as text.
                    for (int iAttIndex = 0; iAttIndex < attributeIndices.Count; iAttIndex++)
                    {
                        if (iAttIndex > 0) AddSeparator();
                        int actualAttIndex = attributeIndices[iAttIndex];
                        WritePropertyIndented(allFields[actualAttIndex].Name, fields[actualAttIndex], allFields[actualAttIndex].Type);
                    }
                    EndObjectIndented();
                    if (geometryFieldIndex > -1)
                    {
                        // Passes true so that the comma before geometry is written only when a
                        // geometry member is actually produced.
                        WriteGeometry("geometry", fields[geometryFieldIndex], true);
                    }
                    EndObjectIndented();
                }
                // A null record set or null Records gives features : [] instead.
                EndArrayIndented();
            }
            else
            {
                StartArray();
                EndArray();
            }
        }

        internal void WriteGeometry(string name, object geometry, bool prefixSeparator)
        {
            // Writes a null member, or a point, polyline, polygon or multipoint object. Any other
            // geometry type writes nothing, and the optional leading comma is written only inside
            // each branch, so an unhandled type leaves no stray separator.
            if (geometry == null)
            {
                if (prefixSeparator) { AddSeparatorIndented(); }
                WriteNullProperty(name);
            }
            else if (geometry is PointN)
            {
                if (prefixSeparator) { AddSeparatorIndented(); }
                WritePointProperty(name, (PointN)geometry);
            }
            else if (geometry is PolylineN)
            {
                if (prefixSeparator) { AddSeparatorIndented(); }
                WritePolylineProperty(name, (PolylineN)geometry);
            }
            else if (geometry is PolygonN)
            {
                if (prefixSeparator) { AddSeparatorIndented(); }
                WritePolygonProperty(name, (PolygonN)geometry);
            }
            else if (geometry is MultipointN)
            {
                if (prefixSeparator) { AddSeparatorIndented(); }
                WriteMultipointProperty(name, (MultipointN)geometry);
            }
        }

        public void WritePointProperty(string name, PointN point)
        {
            // A null name writes a bare object, which is how points appear inside arrays. point
            // must be non-null.
            if (name != null)
            {
                StartProperty(name);
            }
            // The object opens on a new line, so the brace sits below the property name when one
            // was written.
            StartObjectIndented();
            WritePropertyIndented("x", point.X);
            // A plain comma, since the y member starts on its own line.
            AddSeparator();
            WritePropertyIndented("y", point.Y);

            // spatialReference is added after x and y only when present.
            if (point.SpatialReference != null)
            {
                AddSeparatorIndented();
                WriteSpatialReferenceProperty("spatialReference", point.SpatialReference);
            }
            EndObjectIndented();
        }

        public void WritePointPropertyIndented(string name, PointN point)
        {
            WriteIndentedLine();
            WritePointProperty(name, point);
        }

        public void WritePolylineProperty(string name, PolylineN polyline)
        {
            // Writes {"spatialReference": ..., "paths": [[[x, y], ...], ...]}, with the spatial
            // reference first when present. PathArray and each path's PointArray are read
            // directly, so PathArray must be non-null; a null PointArray gives an empty path.
            if (name != null)
            {
                StartProperty(name);
            }
            StartObjectIndented();
            if (polyline.SpatialReference != null)
            {
                WriteSpatialReferencePropertyIndented("spatialReference", polyline.SpatialReference);
                AddSeparator();
            }
            StartPropertyIndented("paths");
            // The extra line break puts the outer "[" on its own line below "paths".
            WriteIndentedLine();
            StartArrayIndented();
            // Each path opens its own array of coordinate pairs. The comma comes after every path
            // except the last, so there is no trailing separator.
            int pathCount = polyline.PathArray.Length;
            for (int j = 0; j < pathCount; j++)
            {
                StartArrayIndented();

                WritePointArray(polyline.PathArray[j].PointArray);
                EndArrayIndented();
                if (j < pathCount - 1)
                {
                    AddSeparatorIndented();
                }
            }
            EndArrayIndented();
            EndObjectIndented();
        }

        public void WritePolylinePropertyIndented(string name, PolylineN polyline)
        {
            WriteIndentedLine();
            WritePolylineProperty(name, polyline);
        }

        public void WritePolygonProperty(string name, PolygonN polygon)
        {
            // Same layout as polylines but under "rings"; RingArray must be non-null.
            if (name != null)
            {
                StartProperty(name);
            }
            StartObjectIndented();
            if (polygon.SpatialReference != null)
            {
                WriteSpatialReferencePropertyIndented("spatialReference", polygon.SpatialReference);
                AddSeparator();
            }
            StartPropertyIndented("rings");
            WriteIndentedLine();
            StartArrayIndented();
            // Counts rings although the variable is named for paths. Commas go between rings only.
            int pathCount = polygon.RingArray.Length;
            for (int j = 0; j < pathCount; j++)
            {
                StartArrayIndented();

                WritePointArray(polygon.RingArray[j].PointArray);
                EndArrayIndented();
                if (j < pathCount - 1)
                {
                    AddSeparatorIndented();
                }
            }
            EndArrayIndented();
            EndObjectIndented();
        }

        public void WriteMultipointPropertyIndented(string name, MultipointN multipoint)
        {
            WriteIndentedLine();
            WriteMultipointProperty(name, multipoint);
        }

        public void WriteMultipointProperty(string name, MultipointN multipoint)
        {
            // Writes {"spatialReference": ..., "points": [[x, y], ...]}: a single flat array of
            // coordinate pairs, unlike the nested arrays of paths and rings.
            if (name != null)
            {
                StartProperty(name);
            }
            StartObjectIndented();
            if (multipoint.SpatialReference != null)
            {
                WriteSpatialReferencePropertyIndented("spatialReference", multipoint.SpatialReference);
                AddSeparator();
            }
            StartPropertyIndented("points");
            WriteIndentedLine();
            StartArrayIndented();
            WritePointArray(multipoint.PointArray);
            EndArrayIndented();
            EndObjectIndented();
        }

        private void WritePointArray(ESRI.ArcGIS.ADF.ArcGISServer.Point[] points)
        {
            // A null point array writes nothing, leaving the enclosing brackets empty. Every
            // element must be a PointN, or the cast throws InvalidCastException.
            if (points != null)
            {
                for (int i = 0; i < points.Length; i++)
                {
                    PointN p = (PointN)points[i];
                    StartArray();
                    if (pretty)
                    {
                        // Pairs are written with the invariant culture, so point (1.5, -2) becomes
                        // [1.5, -2] in pretty mode and [1.5,-2] in compact mode.
                        writer.Write(string.Format(CultureInfo.InvariantCulture, "{0}, {1}", p.X, p.Y));
                    }
                    else
                    {
                        writer.Write(string.Format(CultureInfo.InvariantCulture, "{0},{1}", p.X, p.Y));
                    }
                    EndArray();
                    // Pairs are separated by a comma and newline, with none after the last pair.
                    if (i < points.Length - 1)
                    {
                        AddSeparatorIndented();
                    }
                }
            }
        }

        public void WritePolygonPropertyIndented(string name, PolygonN polygon)
        {
            WriteIndentedLine();
            WritePolygonProperty(name, polygon);
        }

        public void WriteAddressCandidates(RecordSet recordSet, List<int> returnFieldIndices)
        {
            // Indices start at -1; GetAddressCandidateFieldIndices reports through its return
            // value whether it filled them, and when it returns false nothing at all is written.
            int iGeom = -1, iScore = -1, iAddress = -1;
            // Records and Fields are read directly, so the record set, its Records and its Fields
            // must all be non-null.
            Record[] records = recordSet.Records;
            Field[] fields = recordSet.Fields.FieldArray;
            if (RestUtils.GetAddressCandidateFieldIndices(recordSet, out iGeom, out iScore, out iAddress))
            {
                StartPropertyIndented("candidates");
                StartArray();
                bool first = true;
                foreach (Record r in records)
                {
                    if (!first)
                    {
                        AddSeparator();
                    }
                    StartObjectIndented();
                    // The address column must hold a string, since it is cast directly.
                    WritePropertyIndented("address", (string)r.Values[iAddress]);
                    StartAppendPropertyIndented("location");
                    StartObjectIndented();
                    // A location that is not a PointN still gets a location member, as an empty
                    // object.
                    PointN point = r.Values[iGeom] as PointN;
                    if (point != null)
                    {
                        WritePropertyIndented("x", point.X);
                        AppendPropertyIndented("y", point.Y);
                        AppendSpatialReferenceProperty("spatialReference", point.SpatialReference);
                    }
                    EndObjectIndented();
                    // The score must be a boxed short. Unboxing needs the exact type, so an int
                    // there would throw InvalidCastException before the value is widened to int.
                    AppendPropertyIndented("score", (int)(short)r.Values[iScore]);

                    StartAppendPropertyIndented("attributes");
                    StartObjectIndented();
                    // Only the requested return fields are written, with the first bare and later
                    // ones comma-prefixed. Their values go through the runtime-typed object
                    // overload, so numeric-looking values come out unquoted.
                    if (returnFieldIndices.Count > 0)
                    {
                        bool firstAttribute = true;
                        foreach (int attIndex in returnFieldIndices)
                        {
                            Field field = fields[attIndex];
                            if (firstAttribute)
                            {
                                WritePropertyIndented(field.Name, r.Values[attIndex]);
                            }
                            else
                            {
                                AppendPropertyIndented(field.Name, r.Values[attIndex]);
                            }
                            firstAttribute = false;
                        }
                    }
                    EndObjectIndented();
                    EndObjectIndented();
                    first = false;
                }
                EndArrayIndented();
            }
        }
        #endregion

        #region Operation-specific output
        internal void WriteReverseGeocodeResults(PropertySet propertySet)
        {
            // A null set or null property array writes nothing. Otherwise an address object is
            // written first, with no leading comma, so it must be the first member or the caller
            // must supply the separator.
            if (propertySet != null && propertySet.PropertyArray != null)
            {
                PropertySetProperty[] props = propertySet.PropertyArray;
                PropertySetProperty prop;
                int pointIndex = -1;
                StartPropertyIndented("address");
                StartObjectIndented();
                bool first = true;
                for (int i = 0; i < props.Length; i++)
                {
                    prop = props[i];
                    // Point-valued properties are kept out of the address object. If more than one
                    // exists, the last one wins, because the index is overwritten.
                    if (prop.Value is PointN)
                    {
                        pointIndex = i;
                    }
                    else
                    {
                        if (!first) AddSeparator();
                        WritePropertyIndented((string)prop.Key, prop.Value);
                        first = false;
                    }
                }
                EndObjectIndented();
                // The location point is written as a sibling of address, after its own comma and
                // newline.
                if (pointIndex != -1)
                {
                    AddSeparatorIndented();
                    PointN p = (PointN)props[pointIndex].Value;
                    WritePointProperty("location", p);
                }
            }
        }

        internal void WriteRelationResults(RelationResult[] results)
        {
            // Opens and closes its own object: {"relations": [{"geometry1Index": ...,
            // "geometry2Index": ...}, ...]}. results must be non-null.
            StartObjectIndented();
            StartPropertyIndented("relations");
            StartArray();
            bool first = true;
            foreach (RelationResult t in results)
            {
                if (!first)
                {
                    AddSeparator();
                }
                StartObjectIndented();

                WritePropertyIndented("geometry1Index", t.leftIndex);
                AppendPropertyIndented("geometry2Index", t.rightIndex);
                EndObjectIndented();
                first = false;
            }
            EndArrayIndented();
            EndObjectIndented();
        }

        internal void WriteLabelPointsResults(ESRI.ArcGIS.ADF.ArcGISServer.Point[] results)
        {
            // Opens and closes its own object holding a labelPoints array of bare point objects;
            // every element must be a PointN.
            StartObjectIndented();
            StartPropertyIndented("labelPoints");
            StartArray();
            bool first = true;
            foreach (var pt in results)
            {
                if (!first)
                {
                    AddSeparator();
                }
                WritePointProperty(null, pt as PointN);
                first = false;
            }
            EndArrayIndented();
            EndObjectIndented();
        }

        #endregion

        #region Dispose
        /// <summary>
        /// Flush and close the writer
        /// </summary>
        public void Dispose()
        {
            // Flushes, then closes the TextWriter given to the constructor, so nothing can be
            // written through it afterwards.
            writer.Flush();
            writer.Close();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Encodes a string for output on the JSON output.
        /// </summary>
        private static string EncodeString(string value)
        {
            // The builder is created only when the first character needing escape is found; a
            // string with nothing to escape is returned as the same instance with no allocation.
            StringBuilder sb = null;


            // Null and empty both give an empty string, which WriteProperty then wraps in quotes
            // as "".
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            // startIndex and count mark the run of plain characters not yet copied; a run is
            // copied in one Append when an escape interrupts it or the loop ends.
            int startIndex = 0;
            int count = 0;
            for (int i = 0; i < value.Length; i++)
            {
                char c = value[i];

                // Any character needing escape first flushes the pending plain run, then moves the
                // run start past itself. For input a"b, the "a" is copied when the quote is found,
                // the quote becomes \", and the "b" is copied after the loop, giving a\"b.
                if (c == '\r' || c == '\t' || c == '\"' || c == '<' || c == '>' || c == '\\' || c == '\n' || c == '\b' || c == '\f' || c < ' ')
                {
                    if (sb == null)
                    {
                        sb = new StringBuilder(value.Length + 5);
                    }
                    if (count > 0)
                    {
                        sb.Append(value, startIndex, count);
                    }
                    startIndex = i + 1;
                    count = 0;
                }
                switch (c)
                {
                    case '\r':
                        sb.Append("\\r");
                        break;
                    case '\t':
                        sb.Append("\\t");
                        break;
                    case '\"':
                        sb.Append("\\\"");
                        break;
                    case '\\':
                        sb.Append("\\\\");
                        break;
                    case '<':
                    case '>':
                        AppendCharAsUnicode(sb, c);
                        break;
                    case '\n':
                        sb.Append("\\n");
                        break;
                    case '\b':
                        sb.Append("\\b");
                        break;
                    case '\f':
                        sb.Append("\\f");
                        break;
                    default:
                        if (c < ' ')
                        {
                            // Encode this character as unicode
                            AppendCharAsUnicode(sb, c);
                        }
                        else
                        {

                            count++;
                        }
                        break;
                }
            }
            // A null builder means no character needed escaping, so the input is returned
            // unchanged.
            if (sb == null)
            {
                return value;
            }
            // Copies the plain run left after the last escaped character.
            if (count > 0)
            {
                sb.Append(value, startIndex, count);
            }
            return sb.ToString();
        }

        private static void AppendCharAsUnicode(StringBuilder builder, char c)
        {
            builder.Append("\\u");

            builder.AppendFormat(CultureInfo.InvariantCulture, "{0:x4}", (int)c);
        }
        #endregion


        internal void WriteExecuteTaskResult(ESRI.ArcGIS.REST.GPServer.SubmitGPTaskRequestHandler handler)
        {
            //"Submit" -  { "results": [<parameter [, <parameter>]*>], "messages": [ <jobMessage> [, <jobMessage>]*] }
            StartObject();
            // Opens and closes its own object. When there are no result values, results is [] and
            // no messages member is written.
            StartPropertyIndented("results");
            if (handler.ExecuteResult != null && handler.ExecuteResult.Values != null)
            {
                StartArray();
                // Each value is paired with the output parameter at the same index, so
                // OutputParameters needs at least as many entries as there are values.
                for (int i = 0; i < handler.ExecuteResult.Values.Length; i++)
                {
                    if (i > 0) AddSeparator();
                    StartObjectIndented();
                    GPValue gpValue = handler.ExecuteResult.Values[i];
                    string outputParamName = handler.OutputParameters[i].Name;
                    WritePropertyIndented("paramName", outputParamName);
                    // The dataType is found by matching the parameter name in the tool's parameter
                    // list; if no parameter matches, dataType is left out.
                    foreach (GPParameterInfo p in handler.ToolInfo.ParameterInfo)
                    {
                        if (p.Name == outputParamName)
                        {
                            AppendPropertyIndented("dataType", p.DataType);
                            break;
                        }
                    }
                    // Record-set values get a structured value object with features; any other
                    // value goes through the general GP value writer.
                    if (gpValue is GPFeatureRecordSetLayer)
                    {
                        WriteFeatureRecordSetLayerResultParameter(gpValue as GPFeatureRecordSetLayer);
                    }
                    else if (gpValue is GPRecordSet)
                    {
                        WriteRecordSet(gpValue as GPRecordSet);
                    }
                    else
                    {
                        AppendGPValueProperty("value", gpValue);
                    }
                    EndObjectIndented();
                }
                EndArrayIndented();
                // The messages member follows the results array, separated by a comma and newline.
                AddSeparatorIndented();
                WriteGPJobMessages("messages", handler.ExecuteResult.Messages);
            }
            else
            {
                StartArray();
                EndArray();
            }
            EndObjectIndented();
        }

        private void WriteRecordSet(GPRecordSet rs)
        {
            //value: {
            //            features: [{ attributes: { ObjectID: 1, AREAKEY: "A013000042005001000", OBJECTID : 1.0, LOCATION_ID : 42.0, LOCATION_NAME : "Amboy"} }],
            //            exceededTransferLimit: false
            //        }
            StartAppendPropertyIndented("value");
            // Writes value : {"features": [...], "exceededTransferLimit": ...}. Passing -1 means
            // no column is treated as geometry, so every column goes into attributes.
            StartObject();
            StartPropertyIndented("features");
            StartArray();
            WriteRecords(rs.RecordSet, -1);
            EndArrayIndented();
            // The flag goes through the string overload, so it appears as the quoted text "true"
            // or "false", not a JSON boolean.
            AppendPropertyIndented("exceededTransferLimit", rs.ExceededTransferLimit ? "true" : "false");
            EndObjectIndented();
        }

        private void WriteFeatureRecordSetLayerResultParameter(GPFeatureRecordSetLayer layer)
        {
            //value: {
            //    features: [{ attributes: { ObjectID: 1, AREAKEY: "A013000042005001000", OBJECTID : 1.0, LOCATION_ID : 42.0, LOCATION_NAME : "Amboy"},
            //    geometry: { x: 12.2, y: 23.4, spatialReference: { wkid: 4326}}}],
            //    geometryType: "esriGeometryPoint",
            //    spatialReference: { wkid: 4326},
            //    exceededTransferLimit: false
            //},
            StartAppendPropertyIndented("value");
            // Feature results carry geometryType, spatialReference and features only when the
            // helper reports a geometry field; exceededTransferLimit is always written, as quoted
            // text.
            StartObject();
            esriGeometryType geomType;
            SpatialReference sr;
            int geomFieldIndex;
            if (GPUtils.GetGeomFromFields(layer.RecordSet, out geomType, out sr, out geomFieldIndex))
            {
                WritePropertyIndented("geometryType", Enum.GetName(typeof(esriGeometryType), geomType));
                AppendSpatialReferenceProperty("spatialReference", sr);
                StartAppendPropertyIndented("features");
                StartArray();
                WriteRecords(layer.RecordSet, geomFieldIndex);
                EndArrayIndented();
            }
            AppendPropertyIndented("exceededTransferLimit", layer.ExceededTransferLimit ? "true" : "false");
            EndObjectIndented();
        }

        public void WriteRecords(RecordSet recordSet, int geometryFieldIndex)
        {
            // Writes the records as a run of comma-separated feature objects inside an array the
            // caller has opened and closes. Attribute keys use each field's alias when it is
            // non-empty. Each object holds an optional geometry followed by attributes, and dates
            // are written as text. recordSet, Records and Fields must be non-null.
            Record[] records = recordSet.Records;
            Field[] fields = recordSet.Fields.FieldArray;
            int totalAtts = fields.Length;
            string[] fieldNames = new string[fields.Length];
            for (int i = 0; i < totalAtts; i++)
            {
                // Labels are computed once per call rather than once per record; an empty alias
                // falls back to the field name.
                fieldNames[i] = string.IsNullOrEmpty(fields[i].AliasName) ? fields[i].Name : fields[i].AliasName;
            }

            //exceededTransferLimit is handled by calling method
            for (int ri = 0; ri < records.Length; ri++)
            {
                Record record = records[ri];
                if (ri > 0)
                {
                    //use to terminate the preceding record
                    StartAppendObjectIndented();
                }
                else
                {
                    StartObjectIndented();
                }
                // A geometry of any other type, such as a multipoint, writes nothing, and the
                // attributes that follow then get no leading comma.
                if (geometryFieldIndex != -1)
                {
                    // Only point, polyline and polygon geometries are written; the geometry
                    // column's value decides which writer is used.
                    if (record.Values[geometryFieldIndex] is PointN)
                    {
                        WritePointPropertyIndented("geometry", (PointN)record.Values[geometryFieldIndex]);
                    }
                    else if (record.Values[geometryFieldIndex] is PolylineN)
                    {
                        WritePolylinePropertyIndented("geometry", (PolylineN)record.Values[geometryFieldIndex]);
                    }
                    else if (record.Values[geometryFieldIndex] is PolygonN)
                    {
                        WritePolygonPropertyIndented("geometry", (PolygonN)record.Values[geometryFieldIndex]);
                    }
                }
                // Repeats the same type test so that attributes gets a leading comma exactly when
                // a geometry member was written before it.
                if (geometryFieldIndex != -1 && (record.Values[geometryFieldIndex] is PointN || record.Values[geometryFieldIndex] is PolylineN || record.Values[geometryFieldIndex] is PolygonN))
                {
                    StartAppendPropertyIndented("attributes");
                }
                else
                {
                    StartPropertyIndented("attributes");
                }
                StartObject();
                // True until the first non-geometry attribute has been written; it selects Write
                // for the first member and Append for the rest.
                bool wrote = true;
                for (int i = 0; i < totalAtts; i++)
                {
                    //may have geometry in list, dont want to write it as son of attributes!
                    if (i != geometryFieldIndex)
                    {
                        if (wrote)
                        {
                            WritePropertyIndented(fieldNames[i], record.Values[i], fields[i].Type);
                        }
                        else
                        {
                            AppendPropertyIndented(fieldNames[i], record.Values[i], fields[i].Type);
                        }
                        wrote = false;
                    }
                }
                // Closes attributes, then the feature object itself.
                EndObjectIndented();

                EndObjectIndented();
            }
        }

        internal void WriteGPJobResult(ESRI.ArcGIS.REST.GPServer.GPJobRequestHandler handler)
        {
            // Opens and closes its own object: jobId, jobStatus as an enum name, then results,
            // inputs and messages, in that order.
            StartObjectIndented();
            WritePropertyIndented("jobId", handler.JobID);
            AppendPropertyIndented("jobStatus", Enum.GetName(typeof(esriJobStatus), handler.JobStatus));
            // A job with no result yet passes null values, which makes results an empty array.
            AppendGPParamValues("results", handler.OutputParameters, handler.Result == null ? null : handler.Result.Values, handler.ResultMapServerName);
            AppendGPParamValues("inputs", handler.InputParameters, handler.JobInputs, handler.ResultMapServerName);

            AppendGPJobMessages("messages", handler.JobMessages);
            EndObjectIndented();
        }

        private void AppendGPParamValues(string type, List<GPParameterInfo> inputs, GPValue[] values, string resultsMapServerName)
        {
            // With values present, writes an object keyed by parameter name; with null values,
            // writes [] instead, so the member's JSON type depends on whether values exist.
            StartAppendPropertyIndented(type);
            if (values != null)
            {
                StartObject();
                for (int i = 0; i < inputs.Count; i++)
                {
                    if (i > 0) AddSeparator();
                    // values is indexed by each parameter's position, so it must have at least
                    // inputs.Count entries.
                    WriteGPValueParamProperty(inputs[i].Name, type, values[i], resultsMapServerName);
                }
                EndObjectIndented();
            }
            else
            {
                StartArray();
                EndArray();
            }
        }

        private void WriteGPValueParamProperty(string name, string type, GPValue gpValue, string resultMap)
        {
            // The URL is the member type and parameter name joined by a slash; for example results
            // and Output give results/Output.
            string paramUrl = string.Format("{0}/{1}", type, name);
            StartPropertyIndented(name);
            StartObject();
            WriteProperty("paramUrl", paramUrl);
            EndObject();
        }

        public void WriteGPJobMessages(string name, JobMessage[] messages)
        {
            // Writes name : [ ... ] with each message as a compact {"type": enum name,
            // "description": ...}; null messages give [].
            StartProperty(name);
            if (messages != null)
            {
                StartArrayIndented();
                for (int i = 0; i < messages.Length; i++)
                {
                    if (i > 0) AddSeparatorIndented();
                    StartObject();
                    JobMessage msg = messages[i];
                    WriteProperty("type", System.Enum.GetName(typeof(esriJobMessageType), msg.MessageType));
                    AppendProperty("description", msg.MessageDesc);
                    EndObject();
                }
                EndArrayIndented();
            }
            else
            {
                StartArray();
                EndArray();
            }
        }

        private void AppendGPJobMessages(string name, JobMessage[] messages)
        {
            AddSeparatorIndented();
            WriteGPJobMessages(name, messages);
        }

        internal void WriteGeometryArrayProperty(string name, Geometry[] geometry, esriGeometryType geomType)
        {
            // Writes bare geometry objects of one type in an array. A geometry type not in the
            // switch gives an empty array, and each element must match geomType, or its cast
            // throws InvalidCastException.
            StartPropertyIndented(name);
            // The newline puts "[" on its own line below the name.
            WriteIndentedLine();
            StartArray();
            switch (geomType)
            {
                case esriGeometryType.esriGeometryPoint:
                    WritePointArray(geometry);
                    break;
                case esriGeometryType.esriGeometryPolyline:
                    WritePolylineArray(geometry);
                    break;
                case esriGeometryType.esriGeometryPolygon:
                    WritePolygonArray(geometry);
                    break;
                case esriGeometryType.esriGeometryMultipoint:
                    WriteMultiPointArray(geometry);
                    break;
            }
            EndArrayIndented();
        }

        internal void WriteExtentArrayProperty(string name, Geometry[] envelope)
        {
            // Each envelope is written as a bare extent object through a null name; every element
            // must be an EnvelopeN.
            StartPropertyIndented(name);
            WriteIndentedLine();
            StartArray();
            for (int i = 0; i < envelope.Length; i++)
            {
                if (i > 0) AddSeparator();
                WriteExtentProperty(null, (EnvelopeN)(envelope[i]));
            }
            EndArrayIndented();
        }

        private void WritePointArray(ESRI.ArcGIS.ADF.ArcGISServer.Geometry[] geometry)
        {
            // Unlike the Point[] overload, which writes [x, y] pairs, this one writes full point
            // objects, each of which may carry its own spatialReference.
            for (int i = 0; i < geometry.Length; i++)
            {
                if (i > 0) AddSeparator();
                WritePointProperty(null, (PointN)geometry[i]);
            }
        }

        private void WritePolylineArray(ESRI.ArcGIS.ADF.ArcGISServer.Geometry[] geometry)
        {
            for (int i = 0; i < geometry.Length; i++)
            {
                // Bare polyline objects separated by plain commas; each object opens on its own
                // line.
                if (i > 0) AddSeparator();
                WritePolylineProperty(null, (PolylineN)geometry[i]);
            }
        }

        private void WritePolygonArray(ESRI.ArcGIS.ADF.ArcGISServer.Geometry[] geometry)
        {
            for (int i = 0; i < geometry.Length; i++)
            {
                // Bare polygon objects separated by plain commas.
                if (i > 0) AddSeparator();
                WritePolygonProperty(null, (PolygonN)geometry[i]);
            }
        }

        private void WriteMultiPointArray(ESRI.ArcGIS.ADF.ArcGISServer.Geometry[] geometry)
        {
            for (int i = 0; i < geometry.Length; i++)
            {
                // Bare multipoint objects separated by plain commas.
                if (i > 0) AddSeparator();
                WriteMultipointProperty(null, (MultipointN)geometry[i]);
            }
        }


        internal void WriteIdentifyResults(MapServerIdentifyResult[] results, MapLayerInfo[] mapLayerInfos, bool returnGeometry)
        {
            // Writes results : [ ... ] with no leading comma; each entry describes the hit's
            // layer, value, display field, attributes and optional geometry. results must be
            // non-null.
            StartPropertyIndented("results");
            StartArray();
            bool first = true;
            foreach (MapServerIdentifyResult res in results)
            {
                MapLayerInfo info = RestUtils.GetLayerInfoById(mapLayerInfos, res.LayerID);

                // Starts as the display field's name, or empty when the layer is not found. It is
                // then replaced by the field's alias when the display field appears in the layer's
                // field list.
                string displayFieldAlias = info != null ? info.DisplayField : "";

                if (mapLayerInfos != null)
                {
                    int displayFieldIndex = RestUtils.GetFieldIndex(info.Fields, info.DisplayField);
                    if (displayFieldIndex != -1)
                    {
                        displayFieldAlias = info.FieldAliases[displayFieldIndex];
                    }
                }
                if (!first) { AddSeparator(); }
                StartObjectIndented();
                WritePropertyIndented("layerId", res.LayerID);
                AppendPropertyIndented("layerName", info != null ? info.Name : "");
                AppendPropertyIndented("value", res.Name);
                AppendPropertyIndented("displayFieldName", displayFieldAlias);
                AppendPropertySetProperty("attributes", res.Properties);
                if (returnGeometry)
                {
                    // With geometry requested, geometryType and geometry are appended; a shape of
                    // an unhandled type adds neither.
                    AppendGeometryProperty(res.Shape, "geometryType", "geometry");
                }
                EndObjectIndented();
                first = false;
            }
            EndArrayIndented();
        }

        public void AppendGeometryProperty(ESRI.ArcGIS.ADF.ArcGISServer.Geometry geometry, string geomTypeName, string geomName)
        {
            // Writes a geometryType string and then the geometry under the given names, each after
            // a comma and newline. An envelope is labelled "envelope". A null or unrecognized
            // geometry writes nothing, so callers can append it without a check.
            if (geometry is PointN)
            {
                AppendPropertyIndented(geomTypeName, "esriGeometryPoint");
                AddSeparatorIndented();
                WritePointProperty(geomName, (PointN)geometry);

            }
            else if (geometry is PolylineN)
            {
                AppendPropertyIndented(geomTypeName, "esriGeometryPolyline");
                AddSeparatorIndented();
                WritePolylineProperty(geomName, (PolylineN)geometry);

            }
            else if (geometry is PolygonN)
            {
                AppendPropertyIndented(geomTypeName, "esriGeometryPolygon");
                AddSeparatorIndented();
                WritePolygonProperty(geomName, (PolygonN)geometry);
            }
            else if (geometry is EnvelopeN)
            {
                AppendPropertyIndented(geomTypeName, "envelope");
                AddSeparatorIndented();
                WriteExtentProperty(geomName, (EnvelopeN)geometry);
            }
            else if (geometry is MultipointN)
            {
                AppendPropertyIndented(geomTypeName, "esriGeometryMultipoint");
                AddSeparatorIndented();
                WriteMultipointProperty(geomName, (MultipointN)geometry);
            }

        }


        internal void WriteFindResults(MapServerFindResult[] results, MapLayerInfo[] mapLayerInfos, bool returnGeometry)
        {
            // Writes results : [ ... ]; a null or empty results array gives an empty list. Each
            // found layer must be in mapLayerInfos, because its info is read directly.
            StartPropertyIndented("results");
            StartArray();
            if (results != null && results.Length > 0)
            {
                //if ReturnGeometry is true, Geometry and GeometryType are written too
                bool first = true;
                foreach (MapServerFindResult res in results)
                {
                    MapLayerInfo info = RestUtils.GetLayerInfoById(mapLayerInfos, res.LayerID);
                    if (!first) { AddSeparator(); }
                    StartObjectIndented();
                    WritePropertyIndented("layerId", res.LayerID);
                    // Name and display field fall back to empty strings. Unlike identify results,
                    // displayFieldName here is the field's name, not its alias.
                    AppendPropertyIndented("layerName", string.IsNullOrEmpty(info.Name) ? "" : info.Name);
                    AppendPropertyIndented("displayFieldName", string.IsNullOrEmpty(info.DisplayField) ? "" : info.DisplayField);
                    AppendPropertyIndented("foundFieldName", res.FieldName);
                    AppendPropertyIndented("value", res.Value);
                    AppendPropertySetProperty("attributes", res.Properties);
                    if (returnGeometry)
                    {
                        AppendGeometryProperty(res.Shape, "geometryType", "geometry");
                    }
                    EndObjectIndented();
                    first = false;
                }
            }
            EndArrayIndented();
        }

        #region Globes

        internal void AppendGlobeLayers(string name, List<ESRI.ArcGIS.REST.GlobeServer.LayerNode> nodes)
        {
            // Writes a comma, then name on a new line, then a flat array of {"id","name"} objects
            // for every node and all its descendants, each parent before its children.
            AddSeparator();
            StartPropertyIndented(name);
            StartArray();
            bool first = true;
            foreach (ESRI.ArcGIS.REST.GlobeServer.LayerNode node in nodes)
            {
                AddGlobeLayer(node, first);
                first = false;
            }
            EndArrayIndented();
        }


        private void AddGlobeLayer(ESRI.ArcGIS.REST.GlobeServer.LayerNode node, bool first)
        {
            // Only the very first top-level node skips the comma; children are always passed
            // false, so each one follows its parent with a separator.
            if (!first)
            {
                AddSeparator();
            }
            StartObjectIndented();
            WriteProperty("id", node.LayerID);
            AppendProperty("name", node.Name);
            // The object is closed before the children, so descendants appear as siblings in the
            // flat list.
            EndObject();
            foreach (ESRI.ArcGIS.REST.GlobeServer.LayerNode child in node.Children)
            {
                AddGlobeLayer(child, false);
            }
        }

        internal void WriteGlobeLayer(ESRI.ArcGIS.REST.GlobeServer.LayerNode layerNode)
        {
            // Writes members into an object the caller has already opened; id comes first without
            // a comma, so nothing may precede it.
            WritePropertyIndented("id", layerNode.LayerID);
            AppendPropertyIndented("name", layerNode.Name);
            GlobeLayerInfo info = layerNode.GlobeLayerInfo;
            AppendPropertyIndented("type", info.LayerType);
            AppendPropertyIndented("description", info.Description);
            // extent is written only when present.
            if (info.Extent != null)
            {
                AppendExtentProperty("extent", info.Extent as EnvelopeN);
            }
            AppendPropertyIndented("dataType", Enum.GetName(typeof(esriGlobeDataType), info.DataType));
            // The distances are converted with ToString, so they appear as quoted text formatted
            // by the current culture, not as JSON numbers.
            AppendPropertyIndented("minDistance", info.MinDistance.ToString());
            AppendPropertyIndented("maxDistance", info.MaxDistance.ToString());
            AppendPropertyIndented("samplingMOde", Enum.GetName(typeof(esriGlobeImageSamplingMode), info.SamplingMode));
            AppendPropertyIndented("baseID", info.BaseID);
            AppendPropertyIndented("baseOption", Enum.GetName(typeof(esriGlobeLayerBaseOption), info.BaseOption));
            AppendPropertyIndented("extrusionType", Enum.GetName(typeof(esriExtrusionType), info.ExtrusionType));
            AppendPropertyIndented("extrusionExpression", info.ExtrusionExpression);
            AppendPropertyIndented("cullMode", Enum.GetName(typeof(esri3DFaceCulling), info.CullMode));
            AppendPropertyIndented("copyrightText", info.CopyrightText);
            AppendPropertyIndented("displayField", info.DisplayField);
            AppendFieldsProperty("fields", info.Fields);

            ESRI.ArcGIS.REST.GlobeServer.LayerNode parent = layerNode.Parent;
            // parentLayer is a compact {"id","name"} for a child layer and a literal null for a
            // top-level one.
            StartAppendPropertyIndented("parentLayer");
            if (parent != null)
            {
                StartObject();
                WriteProperty("id", parent.LayerID);
                AppendProperty("name", parent.Name);
                EndObject();
            }
            else
            {
                writer.Write("null");
            }
            StartAppendPropertyIndented("subLayers");
            // subLayers lists direct children only, as compact objects on their own lines; with no
            // children the array closes at once as [].
            StartArray();

            if (layerNode.Children.Count > 0)
            {
                bool first = true;
                foreach (ESRI.ArcGIS.REST.GlobeServer.LayerNode child in layerNode.Children)
                {
                    if (!first) { AddSeparator(); }
                    StartObjectIndented();
                    WriteProperty("id", child.LayerID);
                    AppendProperty("name", child.Name);
                    EndObject();
                    first = false;
                }
                EndArrayIndented();
            }
            else
            {
                EndArray();
            }
        }


        #endregion

        #region Helper Paper Dolls

        private void WriteDeprecatedProperty(string name, string description)
        {
            // Writes "DEPRECATED" : { name : description } with no leading comma, so it must be
            // the first member of its object; WriteGPRecordSetProperties calls it first and
            // appends everything after it.
            StartPropertyIndented("DEPRECATED");
            StartObject();
            WritePropertyIndented(name, description);
            EndObjectIndented();
        }
        #endregion


    }
}
