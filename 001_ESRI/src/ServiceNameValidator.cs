using System.Text.RegularExpressions;

/// <summary>
/// The GIS server's naming rules for folders and services: a name of letters, digits and underscores, at most 120
/// characters; a service's name may be qualified by its folder ("Folder/Name").
/// </summary>
public static class ServiceNameValidator
{
    private static readonly Regex NamePart = new Regex(@"^\w{1,120}$", RegexOptions.CultureInvariant);

    public static bool isValidFolderName(string folderName)
    {
        return folderName != null && NamePart.IsMatch(folderName);
    }

    public static bool isValidServiceName(string serviceName)
    {
        if (serviceName == null)
            return false;
        int slash = serviceName.IndexOf('/');
        if (slash < 0)
            return NamePart.IsMatch(serviceName);
        return isValidFolderName(serviceName.Substring(0, slash)) && NamePart.IsMatch(serviceName.Substring(slash + 1));
    }
}
