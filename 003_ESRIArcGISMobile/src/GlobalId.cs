using System;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace ESRI.ArcGIS.Mobile
{
    /// <summary>
    /// Represents a 128 bit hexidecimal string. As used by ESRI, this value
    /// is used to uniquely identify objects, particularly replicas.
    /// </summary>
    public struct GlobalId : IFormattable, IComparable, IComparable<GlobalId>, IEquatable<GlobalId>, IXmlSerializable
    {
        #region consructors

        /// <summary>
        /// The flag picks between the empty value and a fresh random value; the parameterless
        /// struct default is also empty.
        /// </summary>
        private GlobalId(bool blank)
        {
            if (blank)
            {
                m_guidValue = Guid.Empty;
            }
            else
            {
                m_guidValue = Guid.NewGuid();
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalId"/> structure from a string.
        /// </summary>
        /// <param name="g">The string to construct this value from.</param>
        public GlobalId(string g)
        {
            // Parsing is delegated to Guid, so a null or malformed string throws just as it would
            // there.
            m_guidValue = new Guid(g);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalId"/> structure from a byte array.
        /// </summary>
        /// <param name="b">The byte array to construct this value from.</param>
        public GlobalId(byte[] b)
        {
            // The Guid constructor requires exactly 16 bytes; other lengths throw.
            m_guidValue = new Guid(b);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalId"/> structure using the specified values.
        /// </summary>
        /// <param name="a">The first value in the array.</param>
        /// <param name="b">The second value in the array.</param>
        /// <param name="c">The third value in the array.</param>
        /// <param name="d">The fourth value in the array.</param>
        public GlobalId(int a, short b, short c, byte[] d)
        {
            // The Guid constructor requires the trailing array to hold exactly 8 bytes.
            m_guidValue = new Guid(a, b, c, d);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalId"/> structure using the specified values.
        /// </summary>
        /// <param name="a">First value in the array.</param>
        /// <param name="b">The second value in the array.</param>
        /// <param name="c">The third value in the array.</param>
        /// <param name="d">The fourth value</param>
        /// <param name="e">The fifth value.</param>
        /// <param name="f">The sixth value.</param>
        /// <param name="g">The seventh value.</param>
        /// <param name="h">The eighth value.</param>
        /// <param name="i">The ninth value.</param>
        /// <param name="j">The tenth value.</param>
        /// <param name="k">The eleventh value.</param>
        public GlobalId(
            int a,
            short b,
            short c,
            byte d,
            byte e,
            byte f,
            byte g,
            byte h,
            byte i,
            byte j,
            byte k)
        {
            m_guidValue = new Guid(a,b,c,d,e,f,g,h,i,j,k);
        }

        #endregion
        #region static methods

        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalId"/> structure with a new random value.
        /// </summary>
        /// 
        /// <returns>A new GlobalId.</returns>
        public static GlobalId NewGlobalId()
        {
            return new GlobalId(false);
        }

        /// <summary>
        /// Represents an empty GlobalId.
        /// </summary>
        public static readonly GlobalId Empty = new GlobalId(true);

        #endregion

        /// <summary>
        /// Converts this instance to a string using the specified format.
        /// </summary>
        /// <returns>A string equivalent to this instance.</returns>
        public string ToString(string format)
        {
            return m_guidValue.ToString(format);
        }

        /// <summary>
        /// Converts this instance to a string with the specified format and format provider.
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            return m_guidValue.ToString(format, formatProvider);
        }

        #region threshold and comparison

        /// <summary>
        /// Compares this GlobalId with another object.
        /// </summary>
        /// <param name="obj">Another object.</param>
        /// <returns>Less than zero, if this instance is lower in the sort order than obj; zero, if this instance is equal to obj; greater than zero, if this instance is higher in the sort order than obj.</returns>
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                // Any instance sorts after null. A non-null argument that is not a GlobalId throws
                // on the cast below.
                return 1;
            }
            GlobalId p = (GlobalId)obj;
            return CompareTo(p);
        }

        /// <summary>
        /// Compares this GlobalId with another GlobalId.
        /// </summary>
        /// <param name="other">Another GlobalId.</param>
        /// <returns>Less than zero, if this instance is lower in the sort order than other; zero, if this instance is equal to other; greater than zero, if this instance is higher in the sort order than other.</returns>
        public int CompareTo(GlobalId other)
        {
            // Order follows Guid comparison, field by field, not the order of the string form.
            return m_guidValue.CompareTo(other.m_guidValue);
        }

        /// <summary>
        /// Determines if this GlobalId Equals another GlobalId.
        /// </summary>
        /// <param name="other">Another GlobalId.</param>
        /// <returns>True, if this instance Equals other; otherwise, false.</returns>
        public bool Equals(GlobalId other)
        {
            return m_guidValue.Equals(other.m_guidValue);
        }

        #endregion

        #region equality and comparison handling overrides

        /// <summary>
        /// Returns a string that represents the System.Guid.
        /// </summary>
        /// <returns>System.String A string that represents the System.Guid.</returns>
        public override string ToString()
        {
            return m_guidValue.ToString();
        }

        /// <summary>
        /// Determines if this GlobalId Equals another object.
        /// </summary>
        /// <param name="obj">Another object.</param>
        /// <returns>True, if this instance Equals obj; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            // A boxed GlobalId of any value is accepted; everything else, including a boxed Guid,
            // is unequal.
            if (obj == null || !(obj is GlobalId))
            {
                return false;
            }
            return Equals((GlobalId)obj);
        }

        /// <summary>
        /// Returns a 32 bit signed integer hash code.
        /// </summary>
        /// <returns>A 32 bit signed integer hash code based on the value.</returns>
        public override int GetHashCode()
        {
            // Consistent with Equals because both use only the wrapped Guid.
            return m_guidValue.GetHashCode();
        }

        /// <summary>
        /// Returns an array containing the byte representation of the current instance.
        /// </summary>
        /// <returns>An array of bytes containing the byte representation of this instance.</returns>
        public Byte[] ToByteArray()
        {
            return m_guidValue.ToByteArray();
        }

        #endregion

        #region ixmlserializable implementation

        /// <summary>
        /// IXmlSerializable expects null here; the schema is supplied by other means.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads the GlobalId value from the XML node.
        /// </summary>
        /// <param name="reader">An <see cref="XmlReader"/> that is positioned at the GlobalId's XmlNode.</param>
        public void ReadXml(XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            // The element text must be a GUID string; empty or malformed content throws.
            m_guidValue = new Guid(reader.ReadString());
        }

        /// <summary>
        /// Writes the GlobalId to the XML node.
        /// </summary>
        /// <param name="writer">The <see cref="XmlWriter"/> into which this method writes.</param>
        public void WriteXml(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            // Written in the default Guid string format, which ReadXml parses back.
            writer.WriteString(m_guidValue.ToString());
        }
        #endregion

        #region operator definitions

        /// <summary>
        /// Returns a value indicating whether two GlobalId instances are equal.
        /// </summary>
        /// <param name="a">The first GlobalId.</param>
        /// <param name="b">The second GlobalId.</param>
        /// <returns>True, if first Equals second; otherwise, false.</returns>
        public static bool operator ==(GlobalId a, GlobalId b)
        {
            return a.m_guidValue.Equals(b.m_guidValue);
        }

        /// <summary>
        /// Returns a value indicating whether two GlobalId instances are not equal.
        /// </summary>
        /// <param name="a">The first GlobalId.</param>
        /// <param name="b">The second GlobalId.</param>
        /// <returns>True, if first does not Equals second; otherwise, false.</returns>
        public static bool operator !=(GlobalId a, GlobalId b)
        {
            return !a.m_guidValue.Equals(b.m_guidValue);
        }

        /// <summary>
        /// Returns a value indicating whether the value of one GlobalId is less than another.
        /// </summary>
        /// <param name="a">The first GlobalId.</param>
        /// <param name="b">The second GlobalId.</param>
        /// <returns>True, if first is lower in the sort order than second; otherwise, false.</returns>
        public static bool operator <(GlobalId a, GlobalId b)
        {
            // Ordering operators use the same comparison as CompareTo, so sorting agrees with
            // them.
            return a.CompareTo(b) < 0;
        }

        /// <summary>
        /// Returns a value indicating whether the value of one GlobalId is greater than another.
        /// </summary>
        /// <param name="a">The first GlobalId.</param>
        /// <param name="b">The second GlobalId.</param>
        /// <returns>True, if first is higher in the sort order than second; otherwise, false.</returns>
        public static bool operator >(GlobalId a, GlobalId b)
        {
            return a.CompareTo(b) > 0;
        }

        #endregion

        private Guid m_guidValue;
    }
}
