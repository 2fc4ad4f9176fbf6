using System;

/// <summary>
/// The GIS server's state at one poll: online or offline, and when it started.
/// </summary>
[Serializable]
public class SOMServerStatus : ISOMServerStatus
{
    public SOMServerStatus(SOMServerStatusEnum status, DateTime startTime)
    {
        Status = status;
        StartTime = startTime;
    }

    public SOMServerStatusEnum Status { get; private set; }
    public DateTime StartTime { get; private set; }
}
