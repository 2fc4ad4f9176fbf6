using System;
using System.Runtime.Serialization;

/// <summary>
/// Thrown when a page needs a higher level or edition of the GIS server than the server has; the
/// message says which it has.
/// </summary>
[Serializable]
public class InsufficientLicenseLevelException : Exception
{
    public InsufficientLicenseLevelException(string message)
        : base(message)
    {
    }

    protected InsufficientLicenseLevelException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
    }
}
