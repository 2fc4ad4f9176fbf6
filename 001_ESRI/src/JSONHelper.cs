/*
 * Writes a NameValueCollection as a flat JSON object and reads typed values back out of the
 * dictionaries that JavaScriptSerializer produces. One shared serializer encodes the values.
 */
using System.Text;
using System.Collections.Specialized;
using System.Web.Script.Serialization;
using System.Collections.Generic;

public abstract class JSONHelper
{
    private static JavaScriptSerializer serializer = new JavaScriptSerializer();

    /// <summary>
    /// Each value is encoded by the serializer, while names go inside quotes as they are. A comma
    /// follows every entry except the last. Because the indexer joins repeated keys, Add("a","x")
    /// followed by Add("a","y") gives {"a":"x,y"}, and a null value gives "a":null.
    /// </summary>
    public static string NameValueCollectionToJSONString(NameValueCollection coll)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("{");

        int count = coll.Keys.Count;
        int ctr = 0;
        string val;
        foreach (string name in coll.Keys)
        {
            val = coll[name];
            val = serializer.Serialize(val);

            sb.AppendFormat("\"{0}\":{1}", name, val);

            if (ctr != (count-1))
            {
                sb.Append(",");
            }

            ctr++;
        }

        sb.Append("}");

        return sb.ToString();
    }

    /// <summary>
    /// Throws KeyNotFoundException when propertyName is missing from the dictionary.
    /// </summary>
    public static NameValueCollection GetNameCollectionFromDictionaryObject(Dictionary<string, object> dict, string propertyName)
    {
        Dictionary<string, object> collDict = dict[propertyName] as Dictionary<string, object>;
        return GetNameCollectionFromDictionaryObject(collDict);
    }

    public static NameValueCollection GetNameCollectionFromDictionaryObject(Dictionary<string, object> collDict)
    {
        NameValueCollection coll = new NameValueCollection();

        foreach (string key in collDict.Keys)
        {
            // Values that are not strings become null because of the as cast.
            coll.Add(key, collDict[key] as string);
        }

        return coll;
    }

    /// <summary>
    /// A missing key gives 0 rather than an exception.
    /// </summary>
    public static int GetIntegerValueFromDictionary(Dictionary<string, object> dict, string propertyName)
    {
        if (dict.ContainsKey(propertyName))
            return System.Convert.ToInt32(dict[propertyName]);
        else
            return 0;
    }

    /// <summary>
    /// The stored value is converted to text and then parsed as a JSON date by a new serializer.
    /// </summary>
    public static System.DateTime GetDateTimeValueFromDictionary(Dictionary<string, object> dict, string propertyName)
    {
        JavaScriptSerializer serializer = new JavaScriptSerializer();
        string val = System.Convert.ToString(dict[propertyName]);
        System.DateTime time = serializer.Deserialize<System.DateTime>(val);

        return time;
    }

    /// <summary>
    /// Returns the lowercase JSON literals, unlike bool.ToString(), which gives "True" or "False".
    /// </summary>
    public static string SerializeBoolean(bool val)
    {
        return val ? "true" : "false";
    }
}
