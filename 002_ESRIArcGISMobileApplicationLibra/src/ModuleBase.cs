using System;
using System.Windows.Forms;
using System.Drawing;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
	/// <summary>
	/// Implements IModule
	/// </summary>
	public abstract class ModuleBase : IModule, IDisposable
	{
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the ModuleBase class.
		/// </summary>
		protected ModuleBase()
		{
		}

		/// <summary>
		/// Destructor for Finalize during garbage collection.
		/// </summary>
		~ModuleBase()
		{
			//Call Dispose with false since this runs during finalization.
			Dispose(false);
		}
		#endregion Constructors

		#region Public methods

		public virtual void ActivateModule()
		{
			// Resets any wait cursor left over from earlier work when a module becomes active.
			Cursor.Current = Cursors.Default;
		}
	
		public virtual void DeactivateModule()
		{
		}
	
		public virtual void Hide ()
		{
		}
	
		public virtual void Show()
		{
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Null until a caller sets it, because this class never assigns it itself.
		/// </summary>
		public virtual  IModule PreviousModule
		{
			get { return m_previousModule; }
			set { m_previousModule = value; }
		}
	
		/// <summary>
		/// Both icons are null by default, and subclasses override them to supply bitmaps.
		/// </summary>
		public virtual Bitmap SmallIcon
		{
			get { return null; }
		}
	
		public virtual Bitmap LargeIcon
		{
			get { return null; }
		}

		/// <summary>
		/// Defaults to true. The flag is only stored here, and Dispose does not read it.
		/// </summary>
		public bool WorkFlowDisposable
		{
			get { return m_workFlowDisposable; }
			set { m_workFlowDisposable = value; }
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			//Take this object off the finalization queue and prevent finalization 
			//code for this object from executing a second time.
			GC.SuppressFinalize(this);
		}

		#endregion


		#region Overidden Methods

		#endregion Overidden Methods

		#region Fields

		private IModule m_previousModule = null;
		private Boolean m_workFlowDisposable = true;

		#endregion
	}
}
