using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace ESRI.ArcGIS.Mobile.CatalogServices
{
	/// <summary>
	/// This is the object returned from a ServiceCatalog's FindServices method.
	/// It allows a user to developmatically enumerate a service found during the
	/// find process.
	/// </summary>
	/// <remarks>
	/// The object heirarchy graph for this class and the example console code for
	/// the FindServices component may help to clairify the hierarchical design and its use.
	/// </remarks>
	[DesignerCategory("code")]
	[DebuggerStepThrough()]
	[XmlType(Namespace = "http://www.esri.com/schemas/ArcGIS/9.3")]
	public class ServiceDescription
	{
		/// <summary>
		/// Each field backs one public property. The XmlElement attributes on those properties make
		/// them unqualified child elements, so the element names must stay equal to the property
		/// names or deserialization leaves the field null.
		/// </summary>
		private string m_nameField;
		private string m_typeField;
		private string m_urlField;
		private string m_parentTypeField;
		private string m_capabilitiesField;
		private string m_descriptionField;
		
		/// <summary>
		/// Name of the service.
		/// </summary>
		[XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Name
		{
			// A missing Name element is not an error here; the getter then returns null, and
			// callers must allow for that.
			get { return m_nameField; }
			set { m_nameField = value; }
		}

		/// <summary>
		/// Type of the service.
		/// </summary>
		[XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Type
		{
			get { return m_typeField; }
			set { m_typeField = value; }
		}
		
		/// <summary>
		/// URL to the service on the server.
		/// </summary>
		[XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Url
		{
			get { return m_urlField; }
			set { m_urlField = value; }
		}

		/// <summary>
		/// Type of parent service.
		/// </summary>
		[XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string ParentType
		{
			get { return m_parentTypeField; }
			set { m_parentTypeField = value; }
		}

		/// <summary>
		/// Capabilities of the service.
		/// </summary>
		[XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Capabilities
		{
			get { return m_capabilitiesField; }
			set { m_capabilitiesField = value; }
		}

		/// <summary>
		/// Description of the service.
		/// </summary>
		[XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Description
		{
			get { return this.m_descriptionField; }
			set { this.m_descriptionField = value; }
		}
	}
}
