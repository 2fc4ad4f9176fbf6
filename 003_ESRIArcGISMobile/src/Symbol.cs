using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Reflection;
using System.Collections.ObjectModel;

using ESRI.ArcGIS.Mobile.Geometries;
using System.Collections.Generic;

namespace ESRI.ArcGIS.Mobile {
    /// <summary>
    /// <para>Provides the functionality to draw features on a <see cref="Display"/>.</para>
    /// </summary>
    public class Symbol : Collection<PaintOperation>, IDisposable, ICloneable, IXmlSerializable {
        /// <summary>
        /// Initializes a new instance of <see cref="Symbol"/> class.
        /// </summary>
        public Symbol() {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="Symbol"/> class.
        /// </summary>
        /// <param name="item"><see cref="PaintOperation"/></param>
        public Symbol(PaintOperation item) {
            // The given operation becomes the only entry at index 0, and this constructor does not
            // check it for null.
            this.Add(item);
        }

        /// <summary>
        /// Cleans up unmanaged resources.
        /// </summary>
        ~Symbol() {
            // Dispose(bool) does not consult its flag, so finalization also disposes every paint
            // operation in the collection.
            this.Dispose(false);
        }
        
        /// <summary>
        /// Draws a feature on the specified <see cref="Display"/> with each of the PaintOperations.
        /// </summary>
        /// <param name="display"><see cref="Display"/>.</param>
        /// <param name="geometry"><see cref="ESRI.ArcGIS.Mobile.Geometries.IGeometry"/>.</param>
        public void Draw(Display display, IGeometry geometry) {
            // Operations run in collection order, index 0 first, each with the same display and
            // geometry.
            foreach (PaintOperation item in this) {
                item.Draw(display, geometry);
            }
        }

        /// <summary>
        /// Draws a point on the display. The point is usually used to represent the location
        /// of a feature. <see cref="Display.FeatureInterval"/>.
        /// </summary>
        /// <param name="display"><see cref="Display"/>.</param>
        /// <param name="coordinate"><see cref="ESRI.ArcGIS.Mobile.Geometries.Coordinate"/>.</param>
        public void DrawPoint(Display display, Coordinate coordinate) {
            foreach (PaintOperation item in this) {
                item.DrawPoint(display, coordinate);
            }
        }

        /// <summary>
        /// Draws a point on the display. The point is usually used to represent the location
        /// of a feature. <see cref="Display.FeatureInterval"/>.
        /// </summary>
        /// <param name="display"><see cref="Display"/>.</param>
        /// <param name="coordinate"><see cref="ESRI.ArcGIS.Mobile.Geometries.Coordinate"/>.</param>
        /// <param name="pointSize">Point size.</param>
        public void DrawPoint(Display display, Coordinate coordinate, short pointSize) {
            foreach (PaintOperation item in this) {
                item.DrawPoint(display, coordinate, pointSize);
            }
        }

        /// <summary>
        /// Draws a set of points on the display.
        /// </summary>
        /// <param name="display"><see cref="Display"/>.</param>
        /// <param name="coordinates">A collection of <see cref="ESRI.ArcGIS.Mobile.Geometries.Coordinate"/>.</param>
        public void DrawMultipoint(Display display, ICollection<Coordinate> coordinates) {
            foreach (PaintOperation item in this) {
                item.DrawMultipoint(display, coordinates);
            }
        }

        /// <summary>
        /// Draws a line segment on the display.
        /// </summary>
        /// <param name="display"><see cref="Display"/>.</param>
        /// <param name="coordinate1"><see cref="ESRI.ArcGIS.Mobile.Geometries.Coordinate"/>.</param>
        /// <param name="coordinate2"><see cref="ESRI.ArcGIS.Mobile.Geometries.Coordinate"/>.</param>
        public void DrawLine(Display display, Coordinate coordinate1, Coordinate coordinate2) {
            foreach (PaintOperation item in this) {
                item.DrawLine(display, coordinate1, coordinate2);
            }
        }

        /// <summary>
        /// Draws a polyline on the display.
        /// </summary>
        /// <param name="display"><see cref="Display"/>.</param>
        /// <param name="coordinates">A collection of <see cref="ESRI.ArcGIS.Mobile.Geometries.Coordinate"/>.</param>
        public void DrawLine(Display display, ICollection<Coordinate> coordinates) {
            // A null or one-point collection returns without drawing; a polyline needs at least
            // two coordinates.
            if (coordinates == null) {
                return;
            }
            if (coordinates.Count < 2) {
                return;
            }

            foreach (PaintOperation item in this) {
                item.DrawLine(display, coordinates);
            }
        }

        /// <summary>
        /// Draws a polygon on the display. 
        /// </summary>
        /// <param name="display"><see cref="Display"/>.</param>
        /// <param name="coordinates">A collection of <see cref="ESRI.ArcGIS.Mobile.Geometries.Coordinate"/>.</param>
        public void DrawArea(Display display, ICollection<Coordinate> coordinates) {
            if (coordinates == null) {
                return;
            }
            // An area needs at least three coordinates; fewer return silently without calling any
            // operation.
            if (coordinates.Count < 3) {
                return;
            }

            foreach (PaintOperation item in this) {
                item.DrawArea(display, coordinates);
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Releases all resources used by this <see cref="Symbol"/>.
        /// </summary>
        public void Dispose() {
            this.Dispose(true);

            // After an explicit Dispose the finalizer is skipped, so the operations are not
            // disposed a second time.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases all the resources used by this <see cref="Symbol"/>.
        /// </summary>
        /// <param name="disposing"><code>true</code> if desposing in which case
        /// it releases all unmanaged and managed resources; <code>false</code>
        /// if finalizing in which case it only releases unmanaged resources.</param>
        protected virtual void Dispose(bool disposing) {
            // Disposed operations stay in the collection; drawing with this Symbol afterwards uses
            // disposed objects.
            foreach (PaintOperation item in this) {
                item.Dispose();
            }
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Creates a new Symbol that is a copy of the current instance. 
        /// </summary>
        /// <returns>A clone of this Symbol.</returns>
        public object Clone() {
            // Each operation is cloned, not shared. If a Clone result is not a PaintOperation, the
            // as cast yields null and null is added.
            Symbol vSymbol = new Symbol();
            foreach (PaintOperation paintOperation in this) {
                vSymbol.Add(paintOperation.Clone() as PaintOperation);
            }
            return vSymbol;
        }

        #endregion

        #region IXmlSerializable

        /// <summary>
        /// Reserved and callers should return a null reference.
        /// </summary>
        /// <returns>A null reference.</returns>
        public XmlSchema GetSchema() {
            return null;
        }

        /// <summary>
        /// Reads a Symbol from a specified <see cref="XmlReader"/>.
        /// </summary>
        /// <param name="reader"><see cref="XmlReader"/>.</param>
        public void ReadXml(XmlReader reader) {
            if (reader == null) {
                throw new ArgumentNullException("reader");
            }

            // Whitespace and text are skipped. Reading stops at the end of input, after this
            // element's own end tag, or at the first start element not named PaintOperation,
            // leaving the reader on that element.
            bool isEmptyElement = reader.IsEmptyElement;
            reader.Read();
            if (isEmptyElement) {
                return;
            }
            while (!reader.EOF) {
                if (reader.IsStartElement()) {
                    if (reader.Name != "PaintOperation") {
                        break;
                    }

                    // The Type attribute must be a name Type.GetType can resolve; WriteXml stores
                    // the assembly-qualified name so a round trip resolves. If the attribute is
                    // missing, the null name makes Type.GetType throw ArgumentNullException.
                    String typeName = reader.GetAttribute("Type");
                    Type type = Type.GetType(typeName);
                    if (type == null) {
                        throw new InvalidOperationException();
                    }
                    // The named type must derive from PaintOperation and have a public
                    // parameterless constructor; otherwise InvalidOperationException is thrown.
                    if (!typeof(PaintOperation).IsAssignableFrom(type)) {
                        throw new InvalidOperationException();
                    }
                    ConstructorInfo ctor = type.GetConstructor(new Type[0]);
                    if (ctor == null) {
                        throw new InvalidOperationException();
                    }
                    PaintOperation paintOperation = ctor.Invoke(null) as PaintOperation;
                    if (paintOperation == null) {
                        throw new InvalidOperationException();
                    }
                    // ReadStartElement moves past the wrapper so the operation reads only its own
                    // content. ReadEndElement then needs the matching end tag, so the operation's
                    // ReadXml must stop right before it.
                    reader.ReadStartElement();
                    paintOperation.ReadXml(reader);
                    // An operation is added only after its own XML has been read. An exception in
                    // a later element leaves the earlier operations in this Symbol.
                    this.Add(paintOperation);
                    reader.ReadEndElement();
                } else if (reader.NodeType == XmlNodeType.EndElement) {
                    reader.ReadEndElement();
                    break;
                } else {
                    reader.Read();
                }
            }
        }

        /// <summary>
        /// Writes a Symbol to the specified <see cref="XmlWriter"/>.
        /// </summary>
        /// <param name="writer"><see cref="XmlWriter"/>.</param>
        public void WriteXml(XmlWriter writer) {
            // Each operation is wrapped as a PaintOperation element carrying a Type attribute, the
            // exact shape ReadXml expects.
            foreach (PaintOperation paintOperation in this) {
                writer.WriteStartElement("PaintOperation");
                Type paintOperationType = paintOperation.GetType();
                writer.WriteAttributeString("Type", paintOperationType.AssemblyQualifiedName);
                paintOperation.WriteXml(writer);
                writer.WriteEndElement();
            }
        }
        #endregion IXmlSerializable
    }
}
