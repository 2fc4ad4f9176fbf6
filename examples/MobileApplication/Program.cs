using System;
using System.IO;
using ESRI.ArcGIS.Mobile.ApplicationLibrary;

/// <summary>
/// The mobile field application: runs the application library. The first argument, if any, is a project file
/// (.amp) to open at startup.
/// </summary>
internal static class Program
{
    [STAThread]
    private static void Main(string[] args)
    {
        // The GPS settings name their track file relative to the program's folder.
        args = Array.ConvertAll(args, Path.GetFullPath);
        Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
        ApplicationManager.Run(args);
    }
}
