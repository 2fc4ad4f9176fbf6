using System.Web;

/// <summary>
/// Undefined is 9999, so the default value 0 means Output, not Undefined.
/// </summary>
public enum DirectoryTypeEnum 
{ 
    Undefined  = 9999,
    Output     = 0,
    Cache      = 1,
    Jobs       = 2,
    InputDir   = 3 ,
    // Names the pages use for the same types.
    Job        = Jobs,
    jobsDir    = Jobs,
    Input      = InputDir,
    DATA       = InputDir,
    Services   = InputDir,
    outputDir  = Output
};
