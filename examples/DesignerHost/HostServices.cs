// The designer host's part (the IDE's, in a real run): the services that the SDK's designers ask their host for.
// Types resolve by simple assembly name, since the designer assembly here is not signed with the maker's key.
// Dialogs are not shown: a collection editor's dialog is recorded with the item types it offers, then cancelled.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Microsoft.CompactFramework.Design;

namespace DesignerHost
{
    /// <summary>
    /// One object serves five design-time services: CreateSurface registers this same instance
    /// under each interface, so type lookups, name creation and UI calls from the designers all
    /// arrive here.
    /// </summary>
    public sealed class HostServices : ITypeResolutionService, ITypeDiscoveryService, IMetadataService, IUIService, INameCreationService
    {
        /// <summary>
        /// Styles returns this table, and nothing here adds entries, so designers always see it
        /// empty.
        /// </summary>
        private readonly Hashtable m_styles = new Hashtable();

        /// <summary>The item types that the last collection editor's dialog offered.</summary>
        public Type[] LastNewItemTypes { get; private set; }

        static HostServices()
        {
            // Any load that fails anywhere in the app domain is retried here by simple name;
            // FindAssembly is called without throwing, so an unmatched name yields null and the
            // load fails as it would have.
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) => FindAssembly(new AssemblyName(args.Name), false);
        }

        /// <summary>A design surface with the host's services.</summary>
        public DesignSurface CreateSurface()
        {
            ServiceContainer services = new ServiceContainer();
            services.AddService(typeof(ITypeResolutionService), this);
            services.AddService(typeof(ITypeDiscoveryService), this);
            services.AddService(typeof(IMetadataService), this);
            services.AddService(typeof(IUIService), this);
            services.AddService(typeof(INameCreationService), this);
            return new DesignSurface(services);
        }

        /// <summary>Creates the component as a toolbox drop does, and puts a control on the form.</summary>
        public static IComponent Drop(IDesignerHost host, Type type)
        {
            // CreateComponents creates the component and sites it in the host, and the first
            // created component is the one returned.
            IComponent component = new ToolboxItem(type).CreateComponents(host)[0];
            // The description read while the component was sited, before its designer existed, is dropped.
            TypeDescriptor.Refresh(component);
            // Only controls go onto the form; the root component is cast to Form, so a root of any
            // other type makes this line throw.
            if (component is Control)
                ((Form)host.RootComponent).Controls.Add((Control)component);
            return component;
        }

        /// <summary>Disposes the components (Mono's designer host only removes them), then the surface.</summary>
        public static void Close(DesignSurface surface)
        {
            IDesignerHost host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
            // The components are copied first because disposing a sited component removes it from
            // its container, which would change the collection while it is being enumerated.
            foreach (IComponent component in new ArrayList(host.Container.Components))
                component.Dispose();
            surface.Dispose();
        }

        public Assembly GetAssembly(AssemblyName name)
        {
            return FindAssembly(name, false);
        }

        public Assembly GetAssembly(AssemblyName name, bool throwOnError)
        {
            return FindAssembly(name, throwOnError);
        }

        private static Assembly FindAssembly(AssemblyName name, bool throwOnError)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                if (assembly.GetName().Name == name.Name)
                    return assembly;
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name.Name + ".dll");
            if (File.Exists(path))
                return Assembly.LoadFrom(path);
            if (throwOnError)
                throw new FileNotFoundException("Assembly not found.", name.FullName);
            return null;
        }

        public string GetPathOfAssembly(AssemblyName name)
        {
            Assembly assembly = FindAssembly(name, false);
            // Returns null when the assembly can be neither found among loaded assemblies nor
            // loaded from the base directory.
            return assembly == null ? null : assembly.Location;
        }

        public Type GetType(string name)
        {
            return GetType(name, false, false);
        }

        public Type GetType(string name, bool throwOnError)
        {
            return GetType(name, throwOnError, false);
        }

        public Type GetType(string name, bool throwOnError, bool ignoreCase)
        {
            // Assembly-qualified names are resolved through FindAssembly, and throwOnError governs
            // both that lookup and the type lookup.
            return Type.GetType(name, assemblyName => FindAssembly(assemblyName, throwOnError), FindType, throwOnError, ignoreCase);
        }

        /// <summary>
        /// Type.GetType passes a null assembly when the name has no assembly part; every loaded
        /// assembly is then searched in load order, and the first type found wins.
        /// </summary>
        private static Type FindType(Assembly assembly, string name, bool ignoreCase)
        {
            if (assembly != null)
                return assembly.GetType(name, false, ignoreCase);
            foreach (Assembly loaded in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = loaded.GetType(name, false, ignoreCase);
                if (type != null)
                    return type;
            }
            return null;
        }

        public void ReferenceAssembly(AssemblyName name)
        {
            // The assembly is only located or loaded; nothing is recorded and the result is
            // discarded.
            FindAssembly(name, false);
        }

        public ICollection GetTypes(Type baseType, bool excludeGlobalTypes)
        {
            List<Type> found = new List<Type>();
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                // Dynamic assemblies are always skipped, and assemblies in the global cache are
                // skipped only when excludeGlobalTypes is set.
                if (assembly.IsDynamic || (excludeGlobalTypes && assembly.GlobalAssemblyCache))
                    continue;
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                // A null baseType accepts every type.
                foreach (Type type in types)
                    if (type != null && (baseType == null || baseType.IsAssignableFrom(type)))
                        found.Add(type);
            }
            return found;
        }

        public AttributeCollection GetTypeAttributes(Type type)
        {
            return TypeDescriptor.GetAttributes(type);
        }

        public DialogResult ShowDialog(Form form)
        {
            // NewItemTypes is looked up among non-public members too, because the collection
            // editor's form does not expose it publicly; any other form leaves LastNewItemTypes
            // null.
            PropertyInfo newItemTypes = form.GetType().GetProperty("NewItemTypes", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            LastNewItemTypes = newItemTypes == null ? null : (Type[])newItemTypes.GetValue(form, null);
            // The dialog is never displayed, and Cancel tells the caller it was dismissed.
            return DialogResult.Cancel;
        }

        public string CreateName(IContainer container, Type dataType)
        {
            // The type name is lowercased on its first character and given the lowest free number:
            // for Button in a container holding button1 and button2, the loop stops at 3 and
            // returns "button3"; with a null container the result is "button1".
            string baseName = char.ToLowerInvariant(dataType.Name[0]) + dataType.Name.Substring(1);
            int count = 1;
            while (container != null && container.Components[baseName + count] != null)
                count++;
            return baseName + count;
        }

        public bool IsValidName(string name)
        {
            // Any non-empty string passes, and duplicates are not checked.
            return !string.IsNullOrEmpty(name);
        }

        public void ValidateName(string name)
        {
            if (!IsValidName(name))
                throw new ArgumentException("A component needs a name.");
        }

        /// <summary>
        /// The remaining UI members show nothing: messages and errors are written to the console,
        /// ShowMessage with buttons always answers OK, and there is no owner window or component
        /// editor.
        /// </summary>
        public bool CanShowComponentEditor(object component) { return false; }
        public IWin32Window GetDialogOwnerWindow() { return null; }
        public void SetUIDirty() { }
        public bool ShowComponentEditor(object component, IWin32Window parent) { return false; }
        public void ShowError(string message) { Console.WriteLine("error: " + message); }
        public void ShowError(Exception ex) { Console.WriteLine("error: " + ex.Message); }
        public void ShowError(Exception ex, string message) { Console.WriteLine("error: " + message); }
        public void ShowMessage(string message) { Console.WriteLine(message); }
        public void ShowMessage(string message, string caption) { Console.WriteLine(caption + ": " + message); }
        public DialogResult ShowMessage(string message, string caption, MessageBoxButtons buttons) { Console.WriteLine(caption + ": " + message); return DialogResult.OK; }
        public bool ShowToolWindow(Guid toolWindow) { return false; }
        public IDictionary Styles { get { return m_styles; } }
    }
}
