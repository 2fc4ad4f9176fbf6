/*
 * Supplies the MapAction types that the collection editor can create. The MapAction base type is
 * resolved by name and its derived types are found through the type discovery service. A type is
 * kept when it is concrete and not marked unsupported by the Compact Framework metadata service,
 * and the result is sorted with DesignerHelper.CompareTypesByName.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Reflection;
using Microsoft.CompactFramework.Design;

namespace ESRI.ArcGIS.Mobile.Designer
{
	internal class MapActionCollectionEditor : CollectionEditor
	{
		public MapActionCollectionEditor(Type type)
			: base(type)
		{
		}
    /// <summary>
    /// Rejects a type only when the metadata service is present and reports a SupportedAttribute
    /// whose Supported is false; a missing service or a missing attribute both count as supported.
    /// </summary>
    private bool IsTypeSupported(Type instanceType)
    {
      IMetadataService metadataService = (IMetadataService)GetService(typeof(IMetadataService));
      if (metadataService == null)
        return true;

      SupportedAttribute attr = metadataService.GetTypeAttributes(instanceType)[typeof(SupportedAttribute)] as SupportedAttribute;
      if (attr != null)
      {
        if (!attr.Supported)
          return false;
      }

      return true;
    }

    /// <summary>
    /// Like the other editors, this returns an empty array when no type qualifies.
    /// </summary>
    protected override Type[] CreateNewItemTypes()
    {
      ITypeResolutionService typeResSvc = (ITypeResolutionService)GetService(typeof(ITypeResolutionService));
      Type typeArcGISMobileMapAction = typeResSvc.GetType("ESRI.ArcGIS.Mobile.MapActions.MapAction, ESRI.ArcGIS.Mobile");

			ITypeDiscoveryService discovery = (ITypeDiscoveryService)GetService(typeof(ITypeDiscoveryService));
			ICollection types = discovery.GetTypes(typeArcGISMobileMapAction, false);

			// The discovered count is an upper bound for the capacity, since filtering only ever
			// drops types.
			List<Type> sorted = new List<Type>(types.Count);
			foreach (Type t in types)
			{
				if (!t.IsAbstract && IsTypeSupported(t))		// exclude abstract classes, such as MapAction or MapActionTool
					sorted.Add(t);
			}

			// now sort all the classes by name
      sorted.Sort(new Comparison<Type>(DesignerHelper.CompareTypesByName));

			return sorted.ToArray();
    }
  }
}
