/// <summary>
///  Defines server edition
/// </summary>
public enum ServerEdition
{
    /// <summary>
    /// Lower-case names are kept as they are, so text conversions of these values stay lower-case.
    /// </summary>
    basic = 0,
    standard = 1,
    advanced = 2
}
