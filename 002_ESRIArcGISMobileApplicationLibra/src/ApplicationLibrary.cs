#pragma warning disable 1591, 0109

#region
using System;
using System.Collections.ObjectModel;
using System.Drawing;

using System.ComponentModel;

using System.Resources;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml.XPath;
using System.Xml.Xsl;

using System.Reflection;

using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.Mobile.Geometries;




using System.Windows.Forms;


#endregion

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary

{
	#region TextNode
	/// <summary>
	/// A tree node with text only: the base is always given a null bitmap.
	/// </summary>
	internal class TextNode : Node
	{
		public TextNode( string text )
			: base( text, (Bitmap) null )
		{
		}

		/// <summary>
		/// Plain field store; this class never reads it, so its meaning is whatever the caller puts
		/// in it.
		/// </summary>
		private object m_tag;

		public object Tag
		{
			get
			{
				return m_tag;
			}
			set
			{
				m_tag = value;
			}
		}
	}
	#endregion
	#region IListItemUIDescriptor
	/// <summary>
	/// Describes list items by position rather than by object; every indexed member takes the
	/// item's index.
	/// </summary>
	internal interface IListItemUIDescriptor
	{
		string GetText( int index );
		int GetSecondaryRowCount( int index );
		/// <summary>
		/// row picks one of the item's secondary lines; GetSecondaryRowCount gives how many there
		/// are for the same index.
		/// </summary>
		string GetSecondaryText( int index, int row );
		Bitmap GetImage( int index );
		Bitmap GetHighlightImage( int index );
		object GetValue( int index );
		/// <summary>
		/// Unlike the other members this takes no index, so it describes the whole list at once.
		/// </summary>
		bool HasConsistentRowCount { get; }
	}
	#endregion
	#region ILocation
	/// <summary>
	/// Encapsulates a geometry and location name and provides convenience methods for retrieving public location
	/// information.
	/// </summary>
	public interface ILocation
	{
		/// <summary>
		/// Geometry of the location.
		/// </summary>
		Geometry Geometry { get; }

		/// <summary>
		/// Name of the location.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Location specific collection of strings.  The strings should be user friendly and sequential in order of what
		/// would be the most descriptive location to the least descriptive, ie {"123 Sesame Street", "Denver", "Colorado",
		/// "United States"}.  Each string should be independent of the other strings and not concatenations of the
		/// outer most singular string.
		/// </summary>
		ReadOnlyCollection<string> HelpStrings { get; }
	}
	#endregion
	#region IModule
	/// <summary>
	/// Interface that all UI elements must implement
	/// </summary>
	public interface IModule : IDisposable
	{
		/// <summary>
		/// Activates the UI.  This should generally start any process and make the UI visible.
		/// </summary>
		void ActivateModule();

		/// <summary>
		/// Deactivates the UI.  This should generally stop any process and make the UI hidden.
		/// </summary>
		void DeactivateModule();

		/// <summary>
		/// Hides the UI.
		/// </summary>
		void Hide();

		/// <summary>
		/// Shows the UI.
		/// </summary>
		void Show();

		/// <summary>
		/// This property is set to the module that was active before this module was made active.  A module should
		/// remember this value and should modify it before deactivating (in the DnectivateModule method) this module.  The module
		/// should pass its own IModule as the value in a call to the previous module's ActivateModule
		/// method, this will reactivate the module that was active prior to this module when this module is
		/// deactivted (in the DeactivateModule method).
		/// </summary>
		IModule PreviousModule { get; set; }

		/// <summary>
		/// Module's small icon (approx 16x16 size image).  If no small icon is available, null should be returned.
		/// </summary>
		Bitmap SmallIcon { get; }

		/// <summary>
		/// Module's large icon (approx 32x32 size image).  If no large icon is available, null should be returned.
		/// </summary>
		Bitmap LargeIcon { get; }

		/// <summary>
		/// Flag indicating whether or not the module should be disposed as a part of a workflow.  If true, the module will
		/// be disposed during a workflow operation (ie. ExecuteAndReturn in a ITask).  If the module should not be disposed
		/// in this way, the flag should be set to false.
		/// </summary>
		bool WorkFlowDisposable { get; set; }

	}
	#endregion
	#region ITask
	/// <summary>
	/// Encapsulates a task implementation.  Tasks are designed to operate as self-contained modules that are executed
	/// to collect input and the result as a single unit of execution.
	/// </summary>
	public interface ITask : IModule, System.Xml.Serialization.IXmlSerializable
	{
		/// <summary>
		/// Returns the name of the task.
		/// </summary>
		string TaskName { get; }

		/// <summary>
		/// Returns a user friendly description of the task.
		/// </summary>
		string Description { get; }

		/// <summary>
		/// Called to tell the task to load its state from persisted storage using the
		/// ApplicationSettings class.
		/// </summary>
		void LoadState();

		/// <summary>
		/// Called to tell the task to save its state to persisted storage using the
		/// ApplicationSettings class.
		/// </summary>
		void SaveState();
	}
	#endregion

	#region INodeContainer
	/// <summary>
	/// Exposes a node collection together with its depth.
	/// </summary>
	internal interface INodeContainer
	{
		NodeCollection Nodes { get; }
		int Depth { get; }
	}
	#endregion

	#region NodeStyle
	/// <summary>
	/// The explicit numbers fix Normal at 0, so a default NodeStyle is Normal even if members are
	/// reordered.
	/// </summary>
	internal enum NodeStyle
	{
		Normal = 0,
		Bold = 1
	}
	#endregion
	#region IconSize
	/// <summary>
	/// Small is 0, so an unset IconSize field holds Small.
	/// </summary>
	internal enum IconSize
	{
		Small = 0,
		Large = 1
	}
	#endregion

	#region EsriTextBoxMode
	/// <summary>
	/// String is the first member and so the zero value; an unset field of this type holds String.
	/// </summary>
	internal enum EsriTextBoxMode
	{
		String,
		Numeric
	}
	#endregion
}
