using System;

/// <summary>
/// Action kinds; UNDEFINED comes first, so it is the default value.
/// </summary>
[Serializable]
public enum ActionType
{
    UNDEFINED,
    // configuration management actions
    DirectoryCopyDelete
}
