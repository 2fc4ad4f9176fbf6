using System.Text.RegularExpressions;

/// <summary>
/// Reads the tag prefixes that a page's Register directives declare
/// (&lt;%@ Register TagPrefix="..." Namespace="..." Assembly="..." %&gt;).
/// </summary>
public abstract class TagPrefixHelper
{
    private static readonly Regex RegisterDirective = new Regex(@"<%@\s*Register\s+(?<attributes>[^%]*)%>", RegexOptions.IgnoreCase);
    private static readonly Regex Attribute = new Regex(@"(?<name>\w+)\s*=\s*""(?<value>[^""]*)""");

    protected TagPrefixHelper()
    {
    }

    public static TagPrefixCollection GetRegisteredTagPrefixes(string fileContents)
    {
        TagPrefixCollection prefixes = new TagPrefixCollection();
        foreach (Match directive in RegisterDirective.Matches(fileContents ?? string.Empty))
        {
            string name = null, nameSpace = null, assembly = null;
            foreach (Match attribute in Attribute.Matches(directive.Groups["attributes"].Value))
            {
                string value = attribute.Groups["value"].Value;
                switch (attribute.Groups["name"].Value.ToLowerInvariant())
                {
                    case "tagprefix": name = value; break;
                    case "namespace": nameSpace = value; break;
                    case "assembly": assembly = value; break;
                }
            }
            // A Register directive of a user control (TagName and Src) names no namespace.
            if (name != null && nameSpace != null)
                prefixes.AddTagPrefix(new TagPrefix(name, nameSpace, assembly));
        }
        return prefixes;
    }
}
