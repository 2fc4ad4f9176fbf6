using System;

/// <summary>
/// Summary description for ISOMServerStatus
/// </summary>
public interface ISOMServerStatus
{
    /// <summary>
    /// Online or offline state of the server object manager and when it started.
    /// </summary>
    SOMServerStatusEnum Status { get;}
    DateTime StartTime { get;}
}
