using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
	/// <summary>
	/// Orchestrates the display of all ArcGIS Mobile Modules
	/// </summary>
	public static class Flow
	{
		/// <summary>
		/// Replaces the whole stack. The top module is deactivated and every stacked module is
		/// disposed after the new ones are shown.
		/// </summary>
		internal static void Start(IModule startMod, params IModule[] jump)
		{
			IModule oldModule = null;
			List<IModule> removeThese = new List<IModule>();
			if (m_stack.Count > 0)
			{
				oldModule = m_stack.Peek();
				if (oldModule != null)
					oldModule.DeactivateModule();

				while (m_stack.Count > 0)
				{
					removeThese.Add(m_stack.Pop());
				}
			}

			// Jump modules sit beneath startMod in the given order, so stepping back without a
			// target visits them last to first.
			if (jump != null)
				for (int i = 0; i < jump.Length; i++)
				{
					m_stack.Push(jump[i]);
				}

			m_stack.Push(startMod);

			startMod.ActivateModule();
			Transition(oldModule, startMod);

			foreach (IModule mod in removeThese)
			{
				DisposeIfNecessary(mod);
			}
		}

		/// <summary>
		/// Allowed only on an empty stack.
		/// </summary>
		internal static void SetRoot(IModule mod)
		{
			if (m_stack.Count > 0)
				throw new InvalidOperationException();

			m_stack.Push(mod);
		}

		/// <summary>
		/// Existing modules are dropped without being deactivated or disposed.
		/// </summary>
		internal static void ResetRoot(IModule mod)
		{
			m_stack.Clear();
			m_stack.Push(mod);
		}

		/// <summary>
		/// Navigates to a new page, pushing the current active 
		/// page onto the navigation stack.
		/// </summary>
		/// <param name="nextModule">The next page to navigate</param>
		public static void GoForward(IModule nextModule)
		{
			if (nextModule == null)
				throw new ArgumentNullException("nextModule");

			// When there is a current page, it becomes the new page's PreviousModule.
			if (m_stack.Count >= 1)
				GoForward(nextModule, m_stack.Peek());
			else
				GoForward(nextModule, null, null);
		}

		public static void GoForward(IModule nextModule, IModule previousModule)
		{
			if (nextModule == null)
				throw new ArgumentNullException("nextModule");

			GoForward(nextModule, previousModule, null);
		}

		public static void GoForward(IModule nextModule, IModule previousModule, params IModule[] jump)
		{
			if (nextModule == null)
				throw new ArgumentNullException("nextModule");

			Cursor.Current = Cursors.WaitCursor;
			IModule currMod = null;
			if (m_stack.Count > 0)
				currMod = m_stack.Peek();

			// GoBack() returns to PreviousModule; null means pop just one level.
			nextModule.PreviousModule = previousModule;

			if (jump != null)
				for (int i = 0; i < jump.Length; i++)
				{
					m_stack.Push(jump[i]);
				}

			// The new page is activated before it is shown, and Transition hides the old page only
			// after the new one is visible.
			m_stack.Push(nextModule);

			if (currMod != null)
				currMod.DeactivateModule();

			nextModule.ActivateModule();
			Transition(currMod, nextModule);
		}

		/// <summary>
		/// Navigates back to the currently active page's 
		/// previous page.
		/// </summary>
		public static void GoBack()
		{
			// The bottom module is never popped.
			if (m_stack.Count == 1)
				return;

			IModule currentMod = m_stack.Peek();

			GoBack(currentMod.PreviousModule);
		}

		/// <summary>
		/// Navigates back to the project's home page.
		/// </summary>
		public static void GoHome()
		{
			if (ProjectManager.Project == null || ProjectManager.Project.HomePage == null)
				throw new InvalidOperationException();

			GoBack(ProjectManager.Project.HomePage);
		}

		/// <summary>
		/// Navigates back to a specified navigation page.
		/// </summary>
		/// <param name="backTo"></param>
		public static void GoBack(IModule backTo)
		{
			if (m_stack.Count == 1)
				return;

			IModule currentMod = m_stack.Peek();

			if (backTo == null)
			{
				IModule prevMod = m_stack.Pop();
				prevMod.DeactivateModule();
				m_stack.Peek().ActivateModule();
				Transition(currentMod, m_stack.Peek());
				// Disposed only after the transition, once the page is already hidden.
				DisposeIfNecessary(prevMod);
				return;
			}

			bool found = false;
			List<IModule> removeThese = new List<IModule>();
			// Pops down to backTo, which stays on the stack. Everything above it is disposed after
			// the transition.
			while (m_stack.Count > 0)
			{
				IModule mod = m_stack.Peek();
				if (mod == backTo)
				{
					currentMod.DeactivateModule();
					mod.ActivateModule();
					Transition(currentMod, mod);
					found = true;
					break;
				}

				removeThese.Add(m_stack.Pop());
			}

			foreach (IModule mod in removeThese)
			{
				DisposeIfNecessary(mod);
			}
			removeThese.Clear();
			removeThese = null;

			// When backTo is absent, every module has already been popped and disposed, so the
			// stack is left empty.
			if (!found)
				throw new InvalidOperationException("Cannot find Module to go back to.");
		}

		private static void DisposeIfNecessary(IModule mod)
		{
			// Only modules flagged WorkFlowDisposable are released. Pages are closed with
			// Close(false); other modules are disposed.
			if (mod.WorkFlowDisposable)
			{
				PageBase pb = mod as PageBase;
				if (pb != null)
				{
					pb.Close(false);
				}
				else
				{
					mod.Dispose();
				}
			}
		}

		private static void Transition(IModule from, IModule to)
		{
			to.Show();
			if (from != null && from != to)
			{
				from.Hide();
			}
		}

		static Stack<IModule> m_stack = new Stack<IModule>();
	}
}
