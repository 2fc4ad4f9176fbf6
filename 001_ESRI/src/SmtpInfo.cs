/*
 * Copies the SMTP mail settings of an opened configuration into plain properties, so they can
 * travel inside SecuritySettings' JSON.
 */
using System;
using System.Configuration;
using System.Net.Configuration;

/// <summary>
/// The mail settings of a web application's configuration (system.net/mailSettings/smtp).
/// </summary>
[Serializable]
public class SmtpInfo : IConfigInitializable
{
    public string FromAddress { get; set; }
    public string Host { get; set; }
    public int Port { get; set; }
    public string UserName { get; set; }
    public string Password { get; set; }

    public void LoadFromConfig(Configuration config)
    {
        SmtpSection smtp = (SmtpSection)config.GetSection("system.net/mailSettings/smtp");
        FromAddress = smtp.From;
        Host = smtp.Network.Host;
        // A port missing from the configuration reads as the library's default of 25.
        Port = smtp.Network.Port;
        UserName = smtp.Network.UserName;
        Password = smtp.Network.Password;
    }
}
