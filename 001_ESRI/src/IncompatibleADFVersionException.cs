using System;
using System.Runtime.Serialization;

/// <summary>
/// Thrown when a web application's page was made with a version of the web controls that the
/// application builder cannot edit.
/// </summary>
[Serializable]
public class IncompatibleADFVersionException : Exception
{
    public IncompatibleADFVersionException(string message)
        : base(message)
    {
    }

    protected IncompatibleADFVersionException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
    }
}
