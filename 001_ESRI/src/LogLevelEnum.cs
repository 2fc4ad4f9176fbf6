/// <summary>
/// Verbose is 100, far above the other levels, so values 6 to 99 are unused.
/// </summary>
public enum LogLevelEnum
{
    None = 0,
    Error = 1,
    Normal = 2,
    Info1 = 3,
    Info2 = 4,
    Info3 = 5,
    Verbose = 100,
    // The pages' name for None.
    LOG_LEVEL_OFF = None
}
