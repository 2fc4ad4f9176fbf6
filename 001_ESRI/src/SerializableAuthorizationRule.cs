/*
 * Serializable copy of an AuthorizationRule: an allow-or-deny flag plus string lists of roles,
 * users and verbs. GetFromAuthorizationRule fills the copy from a rule, and GetAsAuthorizationRule
 * builds a new rule from the copy. Copying a rule and then converting it back gives the same
 * action and the same entries in the same order.
 */
using ESRI.ArcGIS.ADF.Manager.Framework;
using System.Web.Configuration;

#region class SerializableAuthorizationRule
[System.Serializable]        //this is a small serializable wrapper around AuthorizationRule class.
public class SerializableAuthorizationRule
{
    /// <summary>
    /// Defaults to false, so a new empty object converts to a Deny rule.
    /// </summary>
    private bool _IsAllowRuleAction = false;
    private System.Collections.Specialized.StringCollection _Roles = new System.Collections.Specialized.StringCollection();
    private System.Collections.Specialized.StringCollection _Users = new System.Collections.Specialized.StringCollection();
    private System.Collections.Specialized.StringCollection _Verbs = new System.Collections.Specialized.StringCollection();
    
    public SerializableAuthorizationRule() { }
    public SerializableAuthorizationRule(AuthorizationRule rule) { GetFromAuthorizationRule(rule); }

    public bool IsAllowRuleAction
    {
        get { return _IsAllowRuleAction; }
        set { _IsAllowRuleAction = value; }
    }
    public System.Collections.Specialized.StringCollection Roles
    {
        get { return _Roles; }
        // The list setters must not receive null, because both conversion methods enumerate or
        // clear these lists.
        set { _Roles = value; }
    }
    public System.Collections.Specialized.StringCollection Users
    {
        get { return _Users; }
        set { _Users = value; }
    }
    public System.Collections.Specialized.StringCollection Verbs
    {
        get { return _Verbs; }
        set { _Verbs = value; }
    }

    /// <summary>
    /// Each call builds a fresh rule, so changes made to it later do not affect this object.
    /// </summary>
    public AuthorizationRule GetAsAuthorizationRule()
    {
        AuthorizationRule rule = null;
        if (IsAllowRuleAction)
            rule = new AuthorizationRule(AuthorizationRuleAction.Allow);
        else
            rule = new AuthorizationRule(AuthorizationRuleAction.Deny);
        foreach(string role in Roles)
        {
            rule.Roles.Add(role);
        }
        foreach(string user in Users)
        {
            rule.Users.Add(user);
        }
        foreach (string verb in Verbs)
        {
            rule.Verbs.Add(verb);
        }
        return rule;
    }

    /// <summary>
    /// Any action other than Allow maps to false. Each list is cleared before copying, so reusing
    /// one object for several rules does not mix their entries. The method returns this so it can
    /// be chained, as the constructor does.
    /// </summary>
    public SerializableAuthorizationRule GetFromAuthorizationRule(AuthorizationRule rule)
    {
        if (rule.Action == AuthorizationRuleAction.Allow)
            IsAllowRuleAction = true;
        else
            IsAllowRuleAction = false;

        Roles.Clear();
        foreach(string strRole in rule.Roles)
        {
            Roles.Add(strRole);
        }

        Users.Clear();
        foreach (string strUser in rule.Users)
        {
            Users.Add(strUser);
        }

        Verbs.Clear();
        foreach (string strVerb in rule.Verbs)
        {
            Verbs.Add(strVerb);
        }
        return this;
    }
}
#endregion
