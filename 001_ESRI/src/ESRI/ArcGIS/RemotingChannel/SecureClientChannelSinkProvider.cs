/*
 * Supplies the client side of a .NET Remoting channel with a SecureClientChannelSink, passing it
 * the algorithm name and message and linking it to the sink the next provider in the chain builds.
 * The remoting runtime sets Next and calls CreateSink to assemble the sink chain.
 */
using System.Runtime.Remoting.Channels;
using System.Collections;

namespace ESRI.ArcGIS.RemotingChannel
{
    public class SecureClientChannelSinkProvider : IClientChannelSinkProvider
    {
        #region Private Fields

        private IClientChannelSinkProvider _next = null;
        /// <summary>
        /// Used when the configuration constructor finds no algorithm entry.
        /// </summary>
        private string _algorithm = "DES";        
        private string _msg = string.Empty;

        #endregion

        #region Constructors

        public SecureClientChannelSinkProvider(string msg, string algorithm)
        {
            _msg = msg;
            _algorithm = algorithm;
        }

        /// <summary>
        /// Configuration-file constructor: only the algorithm key is read, other keys are ignored,
        /// and the message stays empty.
        /// </summary>
        public SecureClientChannelSinkProvider(IDictionary properties, ICollection providerData)
        {
            foreach (DictionaryEntry entry in properties)
            {
                string key = (string)entry.Key;

                switch (key)
                {
                    case "algorithm":
                        _algorithm = (string)entry.Value;
                        break;
                }
            }
        }

        #endregion

        #region IClientChannelSinkProvider Members

        public IClientChannelSink CreateSink(IChannelSender channel, string url, object remoteChannelData)
        {
            IClientChannelSink nextSink = null;

            if (_next != null)
            {
                nextSink = _next.CreateSink(channel, url, remoteChannelData);

                // nextSink cannot be null, or Cassini fails during connection.
                if (nextSink == null) return null;
            }

            // nextSink is still null here when no next provider has been set.
            return new SecureClientChannelSink(nextSink, _algorithm, _msg);
        }

        public IClientChannelSinkProvider Next
        {
            get { return _next; }
            set { _next = value; }
        }

        #endregion
    }
}
