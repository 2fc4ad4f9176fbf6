// Stand-in for the Compact Framework designer's metadata service (Visual Studio's device designer support, not served
// on NuGet): a designer host hands it in; it gives the design-time attributes of a type for the target device.
using System;
using System.ComponentModel;

namespace Microsoft.CompactFramework.Design
{
    public interface IMetadataService
    {
        AttributeCollection GetTypeAttributes(Type type);
    }
}
