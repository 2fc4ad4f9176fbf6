/// <summary>
/// Integer kinds numbered explicitly from 0 to 22, so stored numbers keep their meaning if members
/// are reordered.
/// </summary>
public enum BrowserItemType : int
{
    Root = 0,
    Domain = 1,
    ShareHost = 2,
    IIsHost = 3,
    IIsWebsite = 4,
    IIsVirtualDir = 5,
    Share = 6,
    Folder = 7,
    MXD = 8,
    MSD = 9,
    PMF = 10,
    LOC = 11,
    GDB = 12,
    MDB = 13,
    SDE = 14,
    TBX = 15,
    ThreeDD = 16,
    File = 17,
    Raster = 18,
    ImageServerFile = 19,
    ISCDEF = 20,
    LYR = 21,
    XML = 22
}
