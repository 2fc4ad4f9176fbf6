// Stand-in for the maker's ADF Identity class: a user, password and domain, with a string form that
// the configuration files keep (written by the post-install part, read back by the manager and REST parts).
using System;
using System.Text;

namespace ESRI.ArcGIS.ADF
{
    [Serializable]
    public class Identity
    {
        public Identity() { }

        public Identity(string userName, string password, string domain)
        {
            UserName = userName;
            Password = password;
            Domain = domain;
        }

        public string UserName { get; set; }
        public string Password { get; set; }
        public string Domain { get; set; }

        /// <summary>The encoded form: Base64 of "user\npassword\ndomain".</summary>
        public override string ToString()
        {
            string plain = (UserName ?? "") + "\n" + (Password ?? "") + "\n" + (Domain ?? "");
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(plain));
        }

        public static Identity FromString(string encoded)
        {
            if (string.IsNullOrEmpty(encoded))
                return new Identity();
            string[] parts = Encoding.UTF8.GetString(Convert.FromBase64String(encoded)).Split('\n');
            if (parts.Length != 3)
                throw new FormatException("Not an encoded identity.");
            return new Identity(parts[0], parts[1], parts[2]);
        }
    }
}
