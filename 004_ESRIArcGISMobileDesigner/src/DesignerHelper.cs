/*
 * Design-time helpers that link the component being designed to a component of a type named by
 * string. Both association methods find the named property through TypeDescriptor and resolve the
 * type through the host's ITypeResolutionService. They take the first matching component already
 * in the host's container, or create one through the host when create is true. The result is
 * stored in the property, or added to the list the property holds. A name comparison for sorting
 * types is included too.
 */
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System;

namespace ESRI.ArcGIS.Mobile.Designer
{
	internal abstract class DesignerHelper
	{
		#region Public member functions
		public static void AssociateComponent(IDesigner designer,string associateTypeName,string propertyName,bool create)
		{
			IDesignerHost host = (IDesignerHost)designer.Component.Site.Container;
			if (host == null)
				return;
            
			PropertyDescriptor prop = TypeDescriptor.GetProperties(designer.Component)[propertyName];
			if (prop == null)
				return;
			
			// Only an unset property is filled, so repeated calls keep the current value.
			object value = prop.GetValue(designer.Component);
            
			// All set, exit without change
			if (value != null)
				return;
			
			ITypeResolutionService resolutionService = (ITypeResolutionService)host.GetService(typeof(ITypeResolutionService));
			Type associateType = resolutionService.GetType(associateTypeName);
			object associateComponent = null;
            
			// The first component in container order whose type is the associate type or derives
			// from it is used, and later matches are ignored.
			foreach (IComponent comp in host.Container.Components)
			{
				if (associateType.IsAssignableFrom(comp.GetType()))
				{
					associateComponent = comp;
					break;
				}
			}
			
			// No component found, create a new one?
			if (associateComponent == null && !create)
				return;
            
			// Create a new component
			if (associateComponent == null)
			{
				// CreateComponent adds the new component to the host's container, so a later call
				// finds it instead of creating another.
				associateComponent = host.CreateComponent(associateType);
			}

			prop.SetValue(designer.Component,associateComponent);
		}

		public static void AssociateComponentToCollection(IDesigner designer,string associateTypeName,string propertyName,bool create)
		{
			IDesignerHost host = (IDesignerHost)designer.Component.Site.Container;
			if (host == null)
				return;

			PropertyDescriptor prop = TypeDescriptor.GetProperties(designer.Component)[propertyName];
			if (prop == null)
				return;
			
			// The property must already hold an IList, and a null or non-list value ends the call
			// without change.
			IList list = prop.GetValue(designer.Component) as IList;
			if (list == null)
				return;
			
			ITypeResolutionService resolutionService = (ITypeResolutionService)host.GetService(typeof(ITypeResolutionService));
			Type associateType = resolutionService.GetType(associateTypeName);
			object associateComponent = null;

			foreach (IComponent comp in host.Container.Components)
			{
				if (associateType.IsAssignableFrom( comp.GetType()))
				{
					associateComponent = comp;
					break;
				}
			}
			
			// No component found, create a new one?
			if (associateComponent == null && !create)
				return;
            
			// Create a new component
			if (associateComponent == null)
			{
				associateComponent = host.CreateComponent(associateType);
			}
            
			// Nothing checks whether the list already holds the component, so how a repeat is
			// handled depends on the list.
			list.Add(associateComponent);
		}

		public static int CompareTypesByName(Type x, Type y)
		{
			// Compares simple names only, with culture-sensitive string comparison, so same-named
			// types in different namespaces compare equal. The signature fits Comparison<Type>.
			return x.Name.CompareTo(y.Name);
		}
				
		#endregion //Public member functions

	}
}
