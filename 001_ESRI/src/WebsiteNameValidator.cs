using System;
using System.IO;

public abstract class WebsiteNameValidator
{
    public static bool IsValidSiteName(string siteName)
    {
        // Sites can't have following special names which have a reserved meaning in IIS
        string[] invalidSiteNames = getInvalidSiteNameStrings();
        // Reserved names are compared lower-cased, so "CON" is rejected as well.
        string siteNameLower = siteName.ToLower();
        foreach (string invSiteName in invalidSiteNames)
        {
            if (siteNameLower.Equals(invSiteName)) return false;
        }

        char[] invalidCharsInFileName = Path.GetInvalidFileNameChars();
        // Both lists are sorted because BinarySearch needs sorted input.
        Array.Sort(invalidCharsInFileName);

        char[] additionalInvalidSiteNameChars = getAdditionalInvalidSiteNameChars();
        Array.Sort(additionalInvalidSiteNameChars);

        char[] siteNameChars = siteName.ToCharArray();
        foreach (char c in siteNameChars)
        {
            // Control and surrogate characters are rejected outright.
            if (Char.IsControl(c) || Char.IsSurrogate(c)) return false;
            if (Array.BinarySearch(invalidCharsInFileName, c) > -1)
            {
                // '/' is the one special case that is allowed
                if (c != '/') return false;
            }
            if (Array.BinarySearch(additionalInvalidSiteNameChars, c) > -1)
                return false;
        }

        return true;
    }

    private static string[] getInvalidSiteNameStrings()
    {
        return new String[] { "con", "aux", "prn", "com1", "lpt2", ".." };
    }

    /// <summary>
    /// Do not allow these chars.
    ///Trailing '.' can break the site
    ///'%', '&amp;' and '#'  in site  name break  REST when trying to redirect  
    /// </summary>
    private static char[] getAdditionalInvalidSiteNameChars()
    {
        // Rejecting '.' anywhere also rules out a trailing dot.
        return new char[] { '&', '.', '%', '#' };
    }
}
