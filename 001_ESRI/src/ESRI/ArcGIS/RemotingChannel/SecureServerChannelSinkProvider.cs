/*
 * Builds the server side of a .NET Remoting channel sink chain. The provider reads an optional
 * "algorithm" setting from its configuration properties. When the channel asks for a sink, it
 * first builds the rest of the chain from the next provider, then wraps that sink in a
 * SecureServerChannelSink that carries the chosen algorithm name.
 */
using System.Collections;
using System.Runtime.Remoting.Channels;

using ESRI.ArcGIS.RemotingChannel;

namespace ESRI.ArcGIS.RemotingChannel
{
    public class SecureServerChannelSinkProvider : IServerChannelSinkProvider
    {
        private IServerChannelSinkProvider _next = null;
        /// <summary>
        /// Kept when the configuration properties contain no "algorithm" entry.
        /// </summary>
        private string _algorithm = "DES";

        public SecureServerChannelSinkProvider()
        {
        }

        public SecureServerChannelSinkProvider(IDictionary properties, ICollection providerData)
        {
            foreach (DictionaryEntry item in properties)
            {
                // Keys other than "algorithm" are ignored, and providerData is not read.
                switch ((string)item.Key)
                {
                    case "algorithm":
                        _algorithm = (string)item.Value;
                        break;
                }
            }
        }

        public IServerChannelSink CreateSink(IChannelReceiver channel)
        {
            IServerChannelSink sourceSink = null;

            if (_next != null)
            {
                sourceSink = _next.CreateSink(channel);
                // If the next provider declines to create a sink, no secure sink is built either,
                // and null is returned for the whole chain.
                if (sourceSink == null)
                    return null;
            }

            // With no next provider, the secure sink gets a null inner sink and is the last sink
            // in the chain.
            SecureServerChannelSink sinkChain = new SecureServerChannelSink(sourceSink, _algorithm);
            return sinkChain;
        }

        public void GetChannelData(IChannelDataStore channelData)
        {
        }

        public IServerChannelSinkProvider Next
        {
            get { return _next; }
            set { _next = value; }
        }
    }
}
