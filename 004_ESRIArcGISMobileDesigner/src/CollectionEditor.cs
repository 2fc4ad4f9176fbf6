// Mono adaptation of the framework's CollectionEditor, the base of the designers' collection editors (their
// "CollectionEditor" names this class first). Mono's System.Design asks CreateNewItemTypes from the editor's
// constructor, before EditValue hands the editor its context (on Windows the framework asks when the editor opens),
// and the editors ask their host's services for the item types: until the context comes, the services are those of
// the context whose editor is being opened.
using System;
using System.Windows.Forms.Design;

namespace ESRI.ArcGIS.Mobile.Designer
{
    internal abstract class CollectionEditor : System.ComponentModel.Design.CollectionEditor
    {
        protected CollectionEditor(Type type)
            : base(type)
        {
        }

        protected new object GetService(Type serviceType)
        {
            if (Context == null && EditorServiceContext.Opening != null)
                return EditorServiceContext.Opening.GetService(serviceType);
            return base.GetService(serviceType);
        }
    }
}
