/*
 * Turns the form section of an ASPX file into one XML string that can be loaded as a document, and
 * writes edited XML back into the file; it also maps between XML elements and web control objects
 * by reflection. ConvertAspxFileToValidXml extracts the text from the first "<form" to the last
 * "</form>", replaces server tags with placeholder elements through AspxFileScrubber, and wraps
 * the result in a root element that declares every tag prefix as an XML namespace.
 * MergeXmlToAspxFile reverses this: it strips the root element, restores the server tags with
 * DeScrubWebFormText and splices the text back between the unchanged parts of the file.
 * CreateInstanceOfWebControl records each attribute it applies in a ControlPropertiesCollection,
 * and SerializeWebControlToXml writes back only those recorded properties unless told to write all
 * of them. The comment helpers wrap nodes in placeholder elements that DeScrubWebFormText turns
 * into markup comments.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Xml;

public abstract class AspxXmlHelper
{
    /// <summary>
    /// XHTML namespace, used as the default xmlns of the generated root element and for the comment
    /// wrapper elements. Because those wrappers share the root's default namespace, they serialize
    /// without a prefix and keep the exact tag text that DeScrubWebFormText searches for.
    /// </summary>
    public static string DefaultNamespace = "http://www.w3.org/1999/xhtml";

    /// <summary>
    /// Scrubbing must come before wrapping: raw "&lt;% %&gt;" blocks inside the form would make the
    /// combined string fail to parse as XML.
    /// </summary>
    public static string ConvertAspxFileToValidXml(string filePath, TagPrefixCollection webConfigPrefixes)
    {
        string fileContents = GetAspxFileContents(filePath);

        // Fetch the web form from within the aspx file
        string webFormText = GetWebFormOfAspxFileContents(fileContents);

        // scrub the web form text prior to converting to xml
        webFormText = AspxFileScrubber.ScrubWebFormText(webFormText);

        // Prefixes are read from the whole file rather than from the extracted form, and prefixes
        // from the web.config collection are merged in afterwards.
        TagPrefixCollection tagPrefixes = TagPrefixHelper.GetRegisteredTagPrefixes(fileContents);

        // add in all registered tag prefixes from the web.config file
        // for now these are essential as they are not included in the aspx file
        tagPrefixes.IncorporateAdditionalTagPrefixes(webConfigPrefixes);

        // Passing true for the DOCTYPE makes the builder map the DTD path through
        // HttpContext.Current, so this conversion works only while a request is being handled.
        return GetValidXmlStringForWebFormText(webFormText, tagPrefixes, "html", null, true);
    }

    /// <summary>
    /// Reads the whole file as one string and throws FileNotFoundException before opening it when
    /// the path does not exist.
    /// </summary>
    public static string GetAspxFileContents(string filePath)
    {
        if (!File.Exists(filePath))
        {
            throw new FileNotFoundException("File " + filePath + " not found.");
        }

        TextReader reader = new StreamReader(filePath);
        string contents = reader.ReadToEnd();
        reader.Close();
        reader.Dispose();

        return contents;
    }

    /// <summary>
    /// Only overwrites an existing file and throws FileNotFoundException otherwise. The contents
    /// are written as UTF-8, and Encoding.UTF8 puts a byte order mark at the start.
    /// </summary>
    public static void SaveAspxFileContents(string filePath, string fileContents)
    {
        if (!File.Exists(filePath))
        {
            throw new FileNotFoundException("File " + filePath + " not found.");
        }

        TextWriter writer = new StreamWriter(filePath, false, Encoding.UTF8);
        writer.Write(fileContents);
        writer.Flush();
        writer.Close();
        writer.Dispose();

    }


    /// <summary>
    /// The XML is expected to have an "html" root, as ConvertAspxFileToValidXml produces, and its
    /// body already holds the whole form element. The file keeps everything before the first
    /// "&lt;form" and after the last "&lt;/form&gt;", and the new body goes in between. For
    /// example, "A&lt;form&gt;x&lt;/form&gt;B" with body "&lt;form&gt;y&lt;/form&gt;" becomes
    /// "A&lt;form&gt;y&lt;/form&gt;B". When the file has no "&lt;form" at all, the method returns
    /// and the file is left unchanged.
    /// </summary>
    public static void MergeXmlToAspxFile(string filePath, string xmlContent)
    {
        string htmlString = GetWebFormTextFromXmlString(xmlContent);
        htmlString = AspxFileScrubber.DeScrubWebFormText(htmlString);

        // get the current aspx contents of the file
        string fileContents = GetAspxFileContents(filePath);

        // Both form searches ignore case, so "<FORM" is matched as well.
        int start_formTag = fileContents.IndexOf("<form", StringComparison.InvariantCultureIgnoreCase);
        if (start_formTag == -1) return;

        // extract it into a string that we'll add the new web form into
        string preFormContents = fileContents.Substring(0, start_formTag);

        // extract all of the rest of the aspx file into a string
        start_formTag = fileContents.LastIndexOf("</form>", StringComparison.InvariantCultureIgnoreCase);
        // 7 is the length of "</form>", so the closing tag itself is replaced rather than kept.
        string postFormContents = fileContents.Substring(start_formTag + 7);

        // Now join these three pieces back together so we get a new complete aspx file contents
        StringBuilder newAspx = new StringBuilder();
        newAspx.Append(preFormContents);
        newAspx.Append(htmlString);
        newAspx.Append(postFormContents);

        // Save
        SaveAspxFileContents(filePath, newAspx.ToString());
    }


    /// <summary>
    /// Builds the text in this order: an XML declaration, an optional DOCTYPE that names the DTD by
    /// its physical path, the root start tag with the default XHTML namespace, any extra attributes
    /// and one xmlns:prefix declaration per tag prefix, then the web form text unchanged, then the
    /// closing tag. The result parses only if the web form text is already well formed, which is
    /// why callers scrub it first.
    /// </summary>
    public static string GetValidXmlStringForWebFormText(string webFormText, TagPrefixCollection tagPrefixes, string documentElementName, NameValueCollection docElementAttribs, bool includeDocType)
    {
        StringBuilder sbXml = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n");
        if (includeDocType)
        {
            // HttpContext.Current must be non-null here, so this branch only works inside a
            // request.
            string doctypeFilePath =
                HttpContext.Current.Server.MapPath("~/App_Data/DTD/ApplicationBuilder.dtd");

            sbXml.AppendFormat("<!DOCTYPE {0} SYSTEM \"{1}\">", documentElementName, doctypeFilePath);
        }

        string init = string.Format("<{0} xmlns=\"{1}\"  ", documentElementName, DefaultNamespace);
        sbXml.Append(init);

        if (docElementAttribs != null)
        {
            string key;
            string val;
            foreach (string k in docElementAttribs.Keys)
            {
                key = k;
                val = docElementAttribs[k];
                sbXml.Append(string.Format(" {0}=\"{1}\" ", key, val));
            }
        }

        // Add in the tag prefixes
        if (tagPrefixes != null)
        {
            // For a prefix "ns" with namespace "A.B", this appends xmlns:ns="A.B". The same
            // namespace string is later joined with an element's local name to build the .NET type
            // name in CreateInstanceOfWebControl.
            foreach (TagPrefix prefix in tagPrefixes.GetTagPrefixCollection())
            {
                sbXml.Append(string.Format(" xmlns:{0}=\"{1}\" ", prefix.Name, prefix.Namespace));
            }
        }

        // Close out this new document element
        sbXml.Append(" >");


        // Add the web form contents to the xml string
        sbXml.Append(webFormText);


        // close out the document element
        sbXml.Append(string.Format("</{0}>", documentElementName));

        return sbXml.ToString();
    }

    /// <summary>
    /// Returns the text between the end of the first "&lt;html" start tag and the last
    /// "&lt;/html&gt;". For example, "&lt;?xml ...?&gt;&lt;html xmlns=\"...\"&gt;BODY&lt;/html&gt;"
    /// gives "BODY". Unlike the form searches, these searches are case-sensitive.
    /// </summary>
    public static string GetWebFormTextFromXmlString(string xmlString)
    {
        // Get the 'html' element out and create new web form document with just the html element,
        // so we start right away with any input, asp or esri web contols

        // Find the index of the close tag for the doc elmeent
        int indexOfClose = xmlString.IndexOf("<html");
        // The search for ">" starts inside the tag name and finds the first ">" after it, which
        // ends the start tag as long as no attribute value contains ">".
        indexOfClose = xmlString.IndexOf(">", indexOfClose + 4);
        int indexOfHalt = xmlString.LastIndexOf("</html>");

        // The index moves past ">" so the returned text begins with the first character of the
        // content.
        indexOfClose++;
        int len = indexOfHalt - indexOfClose;
        return xmlString.Substring(indexOfClose, len);
    }

    /// <summary>
    /// Returns the form element including both tags, or an empty string when either tag is missing.
    /// For "ab&lt;form&gt;x&lt;/form&gt;c", startIndex is 2 and endIndex is 9, so len = 9 - 2 + 7 =
    /// 14 and the result is "&lt;form&gt;x&lt;/form&gt;".
    /// </summary>
    public static string GetWebFormOfAspxFileContents(string fileContents)
    {
        int startIndex = fileContents.IndexOf("<form", StringComparison.InvariantCultureIgnoreCase);
        if (startIndex == -1) return string.Empty;

        int endIndex = fileContents.LastIndexOf("</form>", StringComparison.InvariantCultureIgnoreCase);
        if (endIndex == -1) return string.Empty;

        int len = endIndex - startIndex + 7;
        return fileContents.Substring(startIndex, len);
    }

    /// <summary>
    /// Registers each xmlns:prefix declaration on the document element so that XPath queries can
    /// use the same prefixes. The default xmlns declaration has an empty prefix, so it is not
    /// added.
    /// </summary>
    public static XmlNamespaceManager CreateNsMgr(XmlDocument doc)
    {
        XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
        foreach (XmlAttribute attr in doc.DocumentElement.Attributes)
            if (attr.Prefix == "xmlns") nsmgr.AddNamespace(attr.LocalName, attr.Value);
        return nsmgr;
    }


    /// <summary>
    /// The type name comes from the tag prefix registered under the element's prefix: an element
    /// ns:Map, whose prefix has namespace "A.B" and assembly "C", gives "A.B.Map,C". Without a
    /// matching prefix, only the bare local name is used. If the type cannot be resolved, an event
    /// log entry is written and IncompatibleADFVersionException is thrown. Each attribute whose
    /// name matches a public property is then converted and assigned.
    /// </summary>
    public static object CreateInstanceOfWebControl(XmlNode node, int controlInstance, TagPrefixCollection tagPrefixes, ControlPropertiesCollection SetProperties)
    {
        // Setup the type name from the node
        TagPrefix prefix = tagPrefixes.GetTagPrefixByName(node.Prefix);
        string typeName = string.Empty;
        if (prefix != null)
            typeName = prefix.Namespace + "." + node.LocalName + "," + prefix.Assembly;
        else
            typeName = node.LocalName;

        // Create a .Net Type object from the aspx markup tag name
        Type _type_webControl = Type.GetType(typeName);
        string status;
        if (_type_webControl == null)
        {
            status = "Incompatible version of ADF being used in template/web application directory.";
            EventLog.WriteEntry("ArcGIS Server Manager", status + "\r\n" + typeName);
            throw new IncompatibleADFVersionException(status);
        }

        // Use System.reflection to create an instance of an ADF Web Control
        object ADF_WebControl = _type_webControl.Assembly.CreateInstance(_type_webControl.FullName);

        if (ADF_WebControl != null)
        {
            // Try to set all of the values of the corresponding attributes
            // on the xml node
            string propertyName, propertyValue;
            foreach (XmlAttribute attr in node.Attributes)
            {
                propertyName = attr.Name;
                propertyValue = attr.Value;

                // Strip off any escaped new line sequences
                propertyValue = propertyValue.Replace(@"\r\n", string.Empty);

                // The property is looked up by the exact, case-sensitive attribute name;
                // attributes with no matching property are ignored.
                PropertyInfo pi = ADF_WebControl.GetType().GetProperty(propertyName);
                if (pi != null)
                {
                    try
                    {
                        // Keep track of whether this property is serialized/set during this serialize process
                        bool bWasSet = false;


                        if (pi.PropertyType.Equals(typeof(string)))
                        {
                            pi.SetValue(ADF_WebControl, propertyValue, null);
                            bWasSet = true;
                        }
                        else if (pi.PropertyType.IsEnum)
                        {
                            // Enum.Parse is case-sensitive and throws on an unknown name; the
                            // catch below then skips the property.
                            object val = Enum.Parse(pi.PropertyType, propertyValue);
                            pi.SetValue(ADF_WebControl, val, null);
                            bWasSet = true;
                        }
                        else
                        {
                            // Types that have a public static Parse(string), such as numbers and
                            // booleans, are converted by calling it.
                            MethodInfo mi = pi.PropertyType.GetMethod("Parse", BindingFlags.Public | BindingFlags.Static, null, new Type[] { typeof(string) }, null);
                            if (mi != null)
                            {
                                object o = mi.Invoke(null, new object[] { propertyValue });
                                pi.SetValue(ADF_WebControl, o, null);
                                bWasSet = true;
                            }
                            else
                            {
                                // A TypeConverterAttribute on the property takes precedence over
                                // one declared on the property's type.
                                object[] attribs = pi.GetCustomAttributes(typeof(TypeConverterAttribute), true);
                                if (attribs == null || attribs.Length == 0)
                                    attribs = pi.PropertyType.GetCustomAttributes(typeof(TypeConverterAttribute), true);

                                if (attribs != null && attribs.Length > 0)
                                {
                                    string converterTypeName = ((TypeConverterAttribute)attribs[0]).ConverterTypeName;
                                    Type convert_Type = Type.GetType(converterTypeName);

                                    TypeConverter converter = (TypeConverter)convert_Type.Assembly.CreateInstance(convert_Type.FullName);
                                    object converted_value = converter.ConvertFromInvariantString(propertyValue);
                                    pi.SetValue(ADF_WebControl, converted_value, null);
                                    bWasSet = true;
                                }
                            }
                        }


                        // See if this needs to be added to the list of properties
                        if (bWasSet && controlInstance > -1 && SetProperties != null)
                        {
                            SetProperties.AddADFWebControlProperty(_type_webControl, controlInstance, propertyName);
                        }
                    }
                    catch
                    { }
                }
            }
        }

        return ADF_WebControl;
    }

    /// <summary>
    /// This is the reverse of CreateInstanceOfWebControl. Each public property with a readable
    /// non-null value that passes CanPropertyBeSerialized is turned into a string and written as an
    /// unqualified attribute, replacing any attribute of the same name. Properties that are skipped
    /// leave any existing attributes unchanged, and exceptions are swallowed property by property.
    /// </summary>
    public static void SerializeWebControlToXml(XmlDocument xDoc, XmlNode node, object obj, int controlInstance, bool SerializeAllProperties, ControlPropertiesCollection setProperties)
    {
        if (obj == null || node == null) return;

        Type _type_obj = obj.GetType();
        PropertyInfo[] _propInfo_array = _type_obj.GetProperties();

        for (int j = 0; j < _propInfo_array.Length; j++)
        {
            PropertyInfo prop = _propInfo_array[j];
            Type _propType = prop.PropertyType;
            string propName = prop.Name;

            string propValueString = null;
            object propval = null;

            try
            {
                // if it can be read, get the value
                if (prop.CanRead)
                    propval = prop.GetValue(obj, null);

                //test if it can be serialized on property attributes and in the Config Manager property list
                if (propval != null && CanPropertyBeSerialized(prop, _propType, _type_obj, controlInstance, propName, SerializeAllProperties, setProperties))
                {
                    if (prop.PropertyType.Equals(typeof(string)))
                    {
                        propValueString = propval as string;
                    }
                    else if (prop.PropertyType.IsEnum || prop.PropertyType.IsPrimitive)
                    {
                        propValueString = Convert.ToString(propval);
                    }
                    else
                    {
                        MethodInfo mi = prop.PropertyType.GetMethod("Parse", BindingFlags.Public | BindingFlags.Static, null, new Type[] { typeof(string) }, null);
                        if (mi != null)
                        {
                            // A type with a static Parse(string) is written as its string form,
                            // which Parse reads back when the control is created.
                            propValueString = Convert.ToString(propval);
                        }
                        else
                        {
                            object[] attribs = prop.GetCustomAttributes(typeof(TypeConverterAttribute), true);
                            if (attribs == null || attribs.Length == 0)
                                attribs = prop.PropertyType.GetCustomAttributes(typeof(TypeConverterAttribute), true);

                            if (attribs != null && attribs.Length > 0)
                            {
                                string converterTypeName = ((TypeConverterAttribute)attribs[0]).ConverterTypeName;
                                Type convert_Type = Type.GetType(converterTypeName);

                                TypeConverter converter = (TypeConverter)convert_Type.Assembly.CreateInstance(convert_Type.FullName);
                                // Uses the same converter lookup order as loading, with
                                // invariant-culture text.
                                propValueString = converter.ConvertToInvariantString(propval);
                            }
                        }
                    }
                }
            }
            catch { }

            if (propValueString != null)
            {
                PersistenceMode ps = GetPersistenceOfProperty(prop);
                // A property named Text is written as an attribute even when its persistence mode
                // says otherwise; all other non-attribute modes are left out.
                if (ps == PersistenceMode.Attribute || propName.Equals("Text"))
                {
                    XmlNode att = xDoc.CreateNode(XmlNodeType.Attribute, propName, null);
                    att.Value = propValueString;
                    node.Attributes.SetNamedItem(att);
                }
            }
        }
    }

    /// <summary>
    /// All checks must hold: the property is writable, its type is public and serializable, it is
    /// browsable, its designer visibility is neither Hidden nor Content, and the manager check
    /// passes. The &amp;&amp; chain stops at the first failure, so the recorded-property list is
    /// consulted last. A type nested inside another class reports IsPublic as false, so its
    /// properties fail the second check.
    /// </summary>
    private static bool CanPropertyBeSerialized(PropertyInfo pi, Type propertyType, Type objectType, int controlCtr, string propertyName, bool SerializeAllProperties, ControlPropertiesCollection setProperties)
    {
        bool propIsWriteable = pi.CanWrite;
        bool propIsPublic = propertyType.IsPublic;
        bool propIsSerializable = propertyType.IsSerializable;

        return
            propIsWriteable &&
            propIsPublic != false &&
            propIsSerializable != false &&
            IsPropertyBrowsable(pi) &&
            IsProperty_DesignerSerializable(pi) &&
            CanPropertyBeSerialzedByManager(SerializeAllProperties, objectType, controlCtr, propertyName, setProperties);
    }

    /// <summary>
    /// When SerializeAllProperties is false, setProperties is dereferenced with no null check, so
    /// callers passing false must supply it.
    /// </summary>
    private static bool CanPropertyBeSerialzedByManager(bool SerializeAllProperties, Type _type, int controlCtr, string propertyName, ControlPropertiesCollection setProperties)
    {
        // First test if all properties should be serialized
        if (SerializeAllProperties) return true;

        // See if control has the given property listed 
        return setProperties.HasADFWebControlPropertyBeenSet(_type, controlCtr, propertyName);
    }

    /// <summary>
    /// Content visibility means the value is stored as nested content, so it is not written as an
    /// attribute here, just like Hidden. The attribute on the property takes precedence over one on
    /// its type.
    /// </summary>
    private static bool IsProperty_DesignerSerializable(PropertyInfo pi)
    {
        // Now test if this should be designer serialized or not
        object[] attribs = pi.GetCustomAttributes(typeof(DesignerSerializationVisibilityAttribute), true);
        if (attribs == null || attribs.Length == 0)
            attribs = pi.PropertyType.GetCustomAttributes(typeof(DesignerSerializationVisibilityAttribute), true);

        if (attribs != null && attribs.Length > 0)
        {
            DesignerSerializationVisibilityAttribute dsv = ((DesignerSerializationVisibilityAttribute)attribs[0]);
            if (dsv.Visibility == DesignerSerializationVisibility.Hidden || dsv.Visibility == DesignerSerializationVisibility.Content)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Falls back to Attribute when neither the property nor its type declares a persistence mode.
    /// </summary>
    private static PersistenceMode GetPersistenceOfProperty(PropertyInfo pi)
    {
        object[] attribs = pi.GetCustomAttributes(typeof(PersistenceModeAttribute), true);
        if (attribs == null || attribs.Length == 0)
            attribs = pi.PropertyType.GetCustomAttributes(typeof(PersistenceModeAttribute), true);

        if (attribs != null && attribs.Length > 0)
        {
            return ((PersistenceModeAttribute)attribs[0]).Mode;
        }

        return PersistenceMode.Attribute;
    }

    /// <summary>
    /// Falls back to browsable when neither the property nor its type carries BrowsableAttribute.
    /// </summary>
    private static bool IsPropertyBrowsable(PropertyInfo pi)
    {
        object[] attribs = pi.GetCustomAttributes(typeof(BrowsableAttribute), true);
        if (attribs == null || attribs.Length == 0)
            attribs = pi.PropertyType.GetCustomAttributes(typeof(BrowsableAttribute), true);

        if (attribs != null && attribs.Length > 0)
        {
            return ((BrowsableAttribute)attribs[0]).Browsable;
        }

        return true;
    }

    /// <summary>
    /// Creates or replaces an attribute with no namespace on the node.
    /// </summary>
    public static void SetXmlAttribute(XmlDocument xDoc, XmlNode node, string attributeName, string attributeValue, string namespaceURI)
    {
        XmlNode att = xDoc.CreateNode(XmlNodeType.Attribute, attributeName, null);
        att.Value = attributeValue;
        node.Attributes.SetNamedItem(att);
    }

    /// <summary>
    /// Moves the node into a new esriXmlComment element at the same position, which
    /// DeScrubWebFormText later turns into "&lt;!-- ... --&gt;". The next sibling is captured
    /// before the node is removed; when it is null, InsertBefore appends the wrapper as the last
    /// child. Nothing happens when the node has no parent or is already wrapped, so repeated calls
    /// do not nest wrappers.
    /// </summary>
    public static void InsertSimpleXmlCommentAroundNode(XmlDocument xDoc, XmlNode node)
    {
        XmlNode commentNode = xDoc.CreateNode(XmlNodeType.Element, "esriXmlComment", DefaultNamespace);

        XmlNode nodeparent = node.ParentNode;
        if (nodeparent != null && !nodeparent.LocalName.Equals("esriXmlComment"))
        {
            XmlNode nextnode = node.NextSibling;  // this will be used for node insertion later
            XmlNode curnode = nodeparent.RemoveChild(node);
            XmlNode commentNode2 = nodeparent.InsertBefore(commentNode, nextnode);
            commentNode2.AppendChild(curnode);
        }
    }

    /// <summary>
    /// The name comparison ignores case. ReplaceChild swaps the whole wrapper for the node, so any
    /// other children of the wrapper are dropped along with it.
    /// </summary>
    public static void RemoveSimpleXmlCommentAroundNode(XmlDocument xDoc, XmlNode node)
    {
        XmlNode parentCommentNode = node.ParentNode;
        // This tests the parent's name.
        if (parentCommentNode != null && string.Compare(parentCommentNode.Name, "esriXmlComment", true) == 0)
        {
            XmlNode grandparent = parentCommentNode.ParentNode;
            if (grandparent != null)
            {
                XmlNode removedNode = parentCommentNode.RemoveChild(node);
                grandparent.ReplaceChild(removedNode, parentCommentNode);
            }
        }
    }



    /// <summary>
    /// Builds the two-level esriComment/esriMapElementComment wrapper. DeScrubWebFormText turns it
    /// into "&lt;%--MAP_ELEMENT_COMMENT...--%&gt;", which ScrubWebFormText recognizes and turns
    /// back into the same wrapper. The node is skipped when it has no parent or already sits in the
    /// inner wrapper.
    /// </summary>
    public static void InsertCommentNodeAroundNode(XmlDocument xDoc, XmlNode node)
    {
        XmlNode commentNode = xDoc.CreateNode(XmlNodeType.Element, "esriComment", DefaultNamespace);
        XmlNode commentNode2 = xDoc.CreateNode(XmlNodeType.Element, "esriMapElementComment", DefaultNamespace);
        commentNode.AppendChild(commentNode2);

        XmlNode nodeparent = node.ParentNode;
        if (nodeparent != null && !nodeparent.LocalName.Equals("esriMapElementComment"))
        {
            XmlNode nextnode = node.NextSibling;  // this will be used for node insertion later
            XmlNode curnode = nodeparent.RemoveChild(node);
            XmlNode outEsriComment = nodeparent.InsertBefore(commentNode, nextnode);
            commentNode2.AppendChild(curnode);
        }
    }

    /// <summary>
    /// Acts only when both wrapper levels are present, replacing the outer esriComment with the
    /// node itself.
    /// </summary>
    public static void RemoveCommentNodeAroundNode(XmlDocument xDoc, XmlNode node)
    {
        XmlNode parentnode = node.ParentNode;
        if (parentnode != null && string.Compare(parentnode.Name, "esriMapElementComment", true) == 0)
        {
            XmlNode parentnode2 = parentnode.ParentNode;
            if (parentnode2 != null && string.Compare(parentnode2.Name, "esriComment", true) == 0)
            {
                XmlNode grandparent = parentnode2.ParentNode;
                if (grandparent != null)
                {
                    XmlNode curnode = parentnode.RemoveChild(node);
                    grandparent.ReplaceChild(curnode, parentnode2);
                }
            }
        }
    }

    /// <summary>
    /// Appends a CR LF text node as the last child, so the node's closing tag starts on a new line
    /// when serialized.
    /// </summary>
    public static void AppendNewLineFormattingNode(XmlDocument xDoc, XmlNode node)
    {
        XmlNode newlinenode = xDoc.CreateNode(XmlNodeType.Text, string.Empty, string.Empty);
        newlinenode.Value = "\r\n";
        node.AppendChild(newlinenode);
    }

    /// <summary>
    /// Returns true for the placeholder element names created by the scrubber and the comment
    /// helpers, and false for null. The comparison is case-sensitive on the local name.
    /// </summary>
    public static bool IsManagerSpecialNode(XmlNode node)
    {
        if (node == null)
            return false;

        return node.LocalName.Equals("esriComment") ||
               node.LocalName.Equals("esriMapElementComment") ||
               node.LocalName.Equals("esriXmlComment") ||
               node.LocalName.Equals("esriExpression") ||
               node.LocalName.Equals("esriDataEvalExpression") ||
               node.LocalName.Equals("esriCodeBlock") ||
               node.LocalName.Equals("esriDataBindindExpression");
    }

}
