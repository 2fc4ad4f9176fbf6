using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>Bytes sent and received and time spent by one request.</summary>
    public class RequestStatistic
    {
        private readonly Stopwatch m_stopwatch = new Stopwatch();
        private long m_requestBytes;
        private long m_responseBytes;

        public long RequestBytes
        {
            get { return m_requestBytes; }
        }

        public long ResponseBytes
        {
            get { return m_responseBytes; }
        }

        public TimeSpan ElapsedTime
        {
            get { return m_stopwatch.Elapsed; }
        }

        internal void StartTimer()
        {
            m_stopwatch.Start();
        }

        internal void StopTimer()
        {
            m_stopwatch.Stop();
        }

        internal void AddRequestData(byte[] requestData)
        {
            if (requestData != null)
                m_requestBytes += requestData.Length;
        }

        internal void AddResponseData(RequestResponse response)
        {
            if (response != null && response.Data != null)
                m_responseBytes += response.Data.Length;
        }
    }

    /// <summary>
    /// Sealed; derived requests receive it only through ProcessResponse.
    /// A response of the mobile server starts with a status byte (a RequestErrorCode); an error
    /// status is followed by the server's message. After Validate, CurrentPosition is the start of
    /// the request's own data.
    /// </summary>
    public sealed class RequestResponse
    {
        private readonly byte[] m_data;
        private int m_position;

        internal RequestResponse(byte[] data)
        {
            m_data = data;
        }

        public byte[] Data
        {
            get { return m_data; }
        }

        public int CurrentPosition
        {
            get { return m_position; }
        }

        public int CurrentLength
        {
            get { return m_data == null ? 0 : m_data.Length - m_position; }
        }

        /// <summary>A reader of the data from CurrentPosition; strings are length-prefixed UTF-16.</summary>
        public BinaryReader CreateCurrentReader()
        {
            return new BinaryReader(new MemoryStream(m_data, m_position, CurrentLength, false), Encoding.Unicode);
        }

        /// <summary>Reads the status; throws RequestException when the server reports an error.</summary>
        internal void Validate()
        {
            if (m_data == null || m_data.Length == 0)
                throw new RequestException(Properties.Resources.InvalidOperationException_InvalidServerResponse, RequestErrorCode.FatalServerError);
            using (BinaryReader reader = CreateCurrentReader())
            {
                RequestErrorCode code = (RequestErrorCode)reader.ReadByte();
                if (code != RequestErrorCode.NoError)
                {
                    string message = reader.BaseStream.Position < reader.BaseStream.Length ? reader.ReadString() : code.ToString();
                    throw new RequestException(message, code);
                }
                m_position += (int)reader.BaseStream.Position;
            }
        }
    }

    /// <summary>
    /// The abstract base class for the progress state of a request.
    /// </summary>
    public abstract class RequestProgressState
    {
    }

    /// <summary>
    /// Contains information about the AsyncCompleted or RequestCompleted event.
    /// </summary>
    public class AsyncCompletedEventArgs : EventArgs
    {
        private readonly Exception m_error;
        private readonly bool m_cancelled;
        private readonly object m_userState;

        public AsyncCompletedEventArgs(Exception error, bool cancelled, object userState)
        {
            m_error = error;
            m_cancelled = cancelled;
            m_userState = userState;
        }

        /// <summary>
        /// When this is true, the request's results should not be read.
        /// </summary>
        public bool Cancelled
        {
            get { return m_cancelled; }
        }

        /// <summary>
        /// Null unless the operation failed.
        /// </summary>
        public Exception Error
        {
            get { return m_error; }
        }

        public object UserState
        {
            get { return m_userState; }
        }
    }

    /// <summary>
    /// Provides event data for the RequestCompleted event.
    /// </summary>
    public class RequestCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly Request m_request;

        public RequestCompletedEventArgs(Exception error, bool cancelled, Request request)
            : base(error, cancelled, request == null ? null : request.AsyncState)
        {
            m_request = request;
        }

        /// <summary>
        /// Gives handlers the finished request, so they can read its Id, Statistics and results.
        /// </summary>
        public Request Request
        {
            get { return m_request; }
        }
    }
}
