/*
 * Wraps one item of the bound list as a tree node; its text and bitmap are looked up through the
 * owning view's binding helper on every read.
 */
using System.Drawing;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
	internal class DataNode : Node
	{
		private object m_data;

		public DataNode(object data)
		{
			m_data = data;
		}

		public object Data
		{
			get
			{
				return m_data;
			}
			protected set
			{
				m_data = value;
			}
		}

		public override string Text
		{
			get
			{
                return ParentView.BindingSourceHelper.GetText(Data);
			}
		}

		public override Bitmap Bitmap
		{
			get
			{
				return ParentView.BindingSourceHelper.GetBitmap(Data);
			}
		}
	}
}
