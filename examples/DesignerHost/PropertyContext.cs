// The designer host's property grid part: the context that a grid row hands to a property's type converter.
using System;
using System.ComponentModel;

namespace DesignerHost
{
    /// <summary>
    /// Hands a type converter one component and one of its properties; Container and GetService go
    /// through the component's site, so only a sited component works.
    /// </summary>
    public sealed class PropertyContext : ITypeDescriptorContext
    {
        private readonly IComponent m_component;
        private readonly PropertyDescriptor m_property;

        public PropertyContext(IComponent component, string propertyName)
        {
            m_component = component;
            // An unknown property name leaves m_property null here rather than throwing.
            m_property = TypeDescriptor.GetProperties(component)[propertyName];
        }

        public IContainer Container { get { return m_component.Site.Container; } }
        public object Instance { get { return m_component; } }
        public PropertyDescriptor PropertyDescriptor { get { return m_property; } }
        /// <summary>
        /// Every change is allowed and no notification is raised.
        /// </summary>
        public bool OnComponentChanging() { return true; }
        public void OnComponentChanged() { }
        public object GetService(Type serviceType) { return m_component.Site.GetService(serviceType); }
    }
}
