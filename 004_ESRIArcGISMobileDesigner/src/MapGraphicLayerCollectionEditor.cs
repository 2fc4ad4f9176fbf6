/*
 * Supplies the MapGraphicLayer types the collection editor can create. Derived types of the base
 * type, resolved by name, are found through the type discovery service. Abstract ones are dropped,
 * and the rest are sorted with DesignerHelper.CompareTypesByName.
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
	internal class MapGraphicLayerCollectionEditor : CollectionEditor
	{
		public MapGraphicLayerCollectionEditor(Type type)
			: base(type)
		{
		}
    protected override Type[] CreateNewItemTypes()
    {
      ITypeResolutionService typeResSvc = (ITypeResolutionService)this.GetService(typeof(ITypeResolutionService));
      Type typeArcGISMobileMapGraphicLayer = typeResSvc.GetType("ESRI.ArcGIS.Mobile.MapGraphicLayer, ESRI.ArcGIS.Mobile");

			ITypeDiscoveryService discovery = (ITypeDiscoveryService)this.GetService(typeof(ITypeDiscoveryService));
      // False means types from global assemblies are included.
      ICollection types = discovery.GetTypes(typeArcGISMobileMapGraphicLayer, false);

			// Unlike the MapAction editor, no Supported-attribute filter applies here; the
			// discovered count serves as an upper bound for the capacity.
			List<Type> sorted = new List<Type>(types.Count);
			foreach (Type t in types)
			{
				if (!t.IsAbstract)		// exclude abstract classes
					sorted.Add(t);
			}

			// When nothing qualifies, an empty array is returned.
			if (sorted.Count <= 0)
				return new Type[0];

			// now sort all the classes by name
      sorted.Sort(new Comparison<Type>(DesignerHelper.CompareTypesByName));

			return sorted.ToArray();
    }
  }
}
