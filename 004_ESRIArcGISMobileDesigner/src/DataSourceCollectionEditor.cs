/*
 * Gives the DataSources collection editor the types it can create. The DataSource base type is
 * resolved by name through the design-time ITypeResolutionService. The ITypeDiscoveryService then
 * returns its derived types, with false meaning types from global assemblies are not excluded, and
 * only the non-abstract ones are kept.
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
	internal class DataSourceCollectionEditor : CollectionEditor
	{
    /// <summary>
    /// Every CreateNewItemTypes call reuses this list and clears it first, so results never pile up
    /// across calls.
    /// </summary>
    private List<Type> m_types = new List<Type>(5);
		public DataSourceCollectionEditor(Type type)
			: base(type)
		{
		}
    /// <summary>
    /// Concrete DataSource types in discovery order, unsorted, and an empty array when there are none.
    /// </summary>
    protected override Type[] CreateNewItemTypes()
    {
      ITypeResolutionService typeResSvc = (ITypeResolutionService)GetService(typeof(ITypeResolutionService));
      Type typeArcGISMobileDataSource = typeResSvc.GetType("ESRI.ArcGIS.Mobile.DataSource, ESRI.ArcGIS.Mobile");

      ITypeDiscoveryService discovery = (ITypeDiscoveryService)GetService(typeof(ITypeDiscoveryService));
      ICollection types = discovery.GetTypes(typeArcGISMobileDataSource, false);
      
      m_types.Clear();
			foreach (Type t in types)
			{
				if (!t.IsAbstract)		// exclude abstract classes
					m_types.Add(t);
			}

      if (m_types.Count <= 0)
        return new Type[0];

			return m_types.ToArray();
    }
  }
}
