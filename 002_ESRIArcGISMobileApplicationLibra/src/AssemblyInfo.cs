using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyTitle("ESRI.ArcGIS.Mobile.ApplicationLibrary")]
[assembly: AssemblyVersion("9.3.0.0")]
[assembly: InternalsVisibleTo("ESRI.ArcGIS.Mobile.ApplicationLibrary.Tests")]
