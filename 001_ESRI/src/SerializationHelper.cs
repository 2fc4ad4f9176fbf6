using System.Collections.Generic;
using System.Web.Configuration;

/// <summary>
/// Turns the serializable copies of authorization rules, as the web configuration manager hands them
/// over, back into authorization rules.
/// </summary>
public abstract class SerializationHelper
{
    protected SerializationHelper()
    {
    }

    public static List<AuthorizationRule> GetDeserializedListOfAuthorizationRules(List<SerializableAuthorizationRule> rules)
    {
        List<AuthorizationRule> result = new List<AuthorizationRule>();
        if (rules != null)
            foreach (SerializableAuthorizationRule rule in rules)
                result.Add(rule.GetAsAuthorizationRule());
        return result;
    }
}
