/*
 * A directory path paired with its DirectoryTypeEnum kind, both settable.
 */
using System;

public interface IDirectoryInfo
{
    DirectoryTypeEnum Type { get; set; }
    string Path { get; set; }
}
