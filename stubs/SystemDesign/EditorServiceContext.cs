// Stand-in for System.Design's EditorServiceContext, which is internal there: it adds a verb to a component designer
// that opens the editor of one of the component's properties (a collection editor), and is the editor's context
// and editor service while it runs. A dialog goes through the host's IUIService when the host hands one in.
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;

namespace System.Windows.Forms.Design
{
    public class EditorServiceContext : IWindowsFormsEditorService, ITypeDescriptorContext
    {
        [ThreadStatic]
        private static EditorServiceContext s_opening;
        private readonly ComponentDesigner m_designer;
        private readonly PropertyDescriptor m_property;

        public EditorServiceContext(ComponentDesigner designer, PropertyDescriptor prop, string newVerbText)
        {
            m_designer = designer;
            m_property = prop;
            designer.Verbs.Add(new DesignerVerb(newVerbText, OnEditItems));
        }

        /// <summary>
        /// The context whose editor is being created, while it is. Mono's CollectionEditor asks for its new item types
        /// in its constructor, before EditValue hands it a context; an editor that needs services for them asks this.
        /// </summary>
        public static ITypeDescriptorContext Opening
        {
            get { return s_opening; }
        }

        private void OnEditItems(object sender, EventArgs e)
        {
            object value = m_property.GetValue(Instance);
            UITypeEditor editor;
            s_opening = this;
            try { editor = m_property.GetEditor(typeof(UITypeEditor)) as UITypeEditor; }
            finally { s_opening = null; }
            if (value == null || editor == null)
                return;
            object newValue = editor.EditValue(this, this, value);
            if (newValue != value && !m_property.IsReadOnly)
                m_property.SetValue(Instance, newValue);
        }

        public IContainer Container
        {
            get { return m_designer.Component.Site == null ? null : m_designer.Component.Site.Container; }
        }

        public object Instance
        {
            get { return m_designer.Component; }
        }

        public PropertyDescriptor PropertyDescriptor
        {
            get { return m_property; }
        }

        public bool OnComponentChanging()
        {
            IComponentChangeService changeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));
            if (changeService != null)
                changeService.OnComponentChanging(Instance, m_property);
            return true;
        }

        public void OnComponentChanged()
        {
            IComponentChangeService changeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));
            if (changeService != null)
                changeService.OnComponentChanged(Instance, m_property, null, null);
        }

        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(ITypeDescriptorContext) || serviceType == typeof(IWindowsFormsEditorService))
                return this;
            ISite site = m_designer.Component.Site;
            return site == null ? null : site.GetService(serviceType);
        }

        public DialogResult ShowDialog(Form dialog)
        {
            IUIService uiService = (IUIService)GetService(typeof(IUIService));
            if (uiService != null)
                return uiService.ShowDialog(dialog);
            return dialog.ShowDialog();
        }

        public void DropDownControl(Control control)
        {
        }

        public void CloseDropDown()
        {
        }
    }
}
