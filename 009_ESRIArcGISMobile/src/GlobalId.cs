/*
 * A value type for a global identifier. It can be constructed from a string, a byte array, or an
 * int, two shorts and eight bytes (the same layout System.Guid uses), and it can be read from or
 * written to XML. As a struct, it also has a parameterless default value.
 */
using System.Xml;
using System.Xml.Serialization;

namespace ESRI.ArcGIS.Mobile
{
	/// <summary>
	/// Represents a global identifier.
	/// </summary>
	public struct GlobalId
	{
        #region Public Constructors

        public GlobalId(string value) 
        { }

        public GlobalId(byte[] value) 
        { }

        public GlobalId(int d1, short d2, short d3, byte[] d4) 
        { }

        /// <summary>
        /// This overload takes the eight trailing bytes one by one rather than as the array that
        /// the previous overload takes.
        /// </summary>
        public GlobalId(int d1, short d2, short d3, byte d41, byte d42, byte d43, byte d44, byte d45, byte d46, byte d47, byte d48) 
        { }

        #endregion

        #region Public Methods

        public void ReadXml(XmlReader reader) 
        { }

        public void WriteXml(XmlWriter writer) 
        { }

        #endregion

	}
}
