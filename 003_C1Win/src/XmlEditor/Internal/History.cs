/*
 * Wraps the OLE undo manager of the browser's HTML document to provide undo and redo, their
 * availability, their display names and their lists. InitIfNeeded must run first: until it obtains
 * the manager, omgr stays null, the Can properties are false, names are empty and lists are empty
 * arrays. Each query opens a fresh enumerator over the undo or redo stack, walks it one unit at a
 * time and releases it afterwards. Undo and Redo pick a target unit and a transaction description,
 * then wrap UndoTo/RedoTo in BeginUndoRedoAction/EndUndoRedoAction with inTransaction set. The
 * nested edit designer routes Ctrl+Z and Ctrl+Y keydowns back into Undo and Redo unless such an
 * action is already running.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Windows.Forms;

using C1.Win.XmlEditor.Internal.HTML;
using static C1.Win.XmlEditor.Internal.Const;

using CmdID = C1.Win.XmlEditor.Internal.Const.IDs;
using MSH = C1.Win.XmlEditor.Internal.Const.MSHTMLSpecialActions;

namespace C1.Win.XmlEditor.Internal
{
	class History
	{
		/// <summary>
		/// COM wrapper for the document's undo manager; null until InitIfNeeded succeeds and again
		/// after Reset, and every public member checks it first.
		/// </summary>
		IOleUndoManager	omgr = null;
		C1WebBrowserBase browser = null;

		UndoRedoEditDesigner handler;
		/// <summary>
		/// True only while UndoTo/RedoTo and the message pump run, so TranslateAccelerator does not
		/// start a nested Undo or Redo.
		/// </summary>
		bool inTransaction;

		#region ** ctor
		internal History()
		{
			omgr		= null;
			browser		= null;
			handler		= null;
			inTransaction = false;
		}
		#endregion

		#region ** public methods
		public void Undo()
		{
			Undo(1);
		}

		public void Undo(int count)
		{
			// CanUndo is false when omgr is null, so the omgr and browser calls below need no null
			// checks.
			if (!this.CanUndo)
				return;

			string trid;
			// trid gets the first description starting with TransactionID among the last count
			// collected units, or stays null.
			IOleUndoUnit u = GetUndoUnit(count, out trid);
			if (u == null)
				return;
			
			try
			{
				inTransaction = true;
				// Begin and End always pair up: End sits in finally, and any exception from UndoTo
				// is swallowed by the empty catch.
				browser.BeginUndoRedoAction(trid);
				omgr.UndoTo(u);
				// Pumps messages while inTransaction is still true, so Ctrl+Z or Ctrl+Y keystrokes
				// handled here are ignored by the designer.
				Application.DoEvents();
			}
			catch (System.Exception) { }	// IOP
			finally
			{
				inTransaction = false;	// avoid handlig notification from _DoUndoRedoAction
				browser.EndUndoRedoAction();
			}
		}

		public void Redo()
		{
			Redo(1);
		}

		public void Redo(int count)
		{
			if (!this.CanRedo)
				return;

			string trid;
			IOleUndoUnit u = GetRedoUnit(count, out trid);
			if (u == null)
				return;

			try
			{
				inTransaction = true;
				// need for sequential undo/redo operations with same transaction
				// difference: for redo we need to append _redo to transaction description. It is described in XmlHistoryTransactionManager
				browser.BeginUndoRedoAction(trid == null ? null : trid + CmdID.TransactionRedoPostfix);
				omgr.RedoTo(u);
				Application.DoEvents();
			}
			catch (System.Exception) { }	// IOP
			finally
			{
				inTransaction = false; // avoid handlig notification from _DoUndoRedoAction
				browser.EndUndoRedoAction();
			}
		}

		public bool CanUndo
		{
			// Each read opens and walks an enumerator, so this is not a cheap flag.
			get { return omgr != null && IsUndoAvailable(); }
		}

		public bool CanRedo
		{
			get { return omgr != null && IsRedoAvailable(); }
		}

		public string LastUndoName
		{
			get
			{
				if (!CanUndo)
					return "";

				string s = omgr.GetLastUndoDescription();
				// Units described as MSH.Action carry no useful name, so in that case the
				// enumerator is searched for the first unit with another description.
				if (s != MSH.Action)
					return GetReadableName(s);

				//Special MS case:
				IEnumOleUndoUnits enm = omgr.EnumUndoable();
				s = GetUndoName(enm);
				Common.ReleaseComObject(enm);

				return s;
			}
		}

		public string LastRedoName
		{
			get
			{
				if (!CanRedo)
					return "";

				string s = omgr.GetLastRedoDescription();
				if (s != MSH.Action)
					return GetReadableName(s);

				// MS special case:
				IEnumOleUndoUnits enm = omgr.EnumRedoable();
				string ss = GetUndoName(enm);
				Common.ReleaseComObject(enm);

				return ss;
			}
		}

		public string[] UndoList
		{
			// Readable names, with MSH.Action units left out, in reverse enumeration order (see
			// FillList).
			get { return GetUndoList(true); }
		}

		public string[] RedoList
		{
			get { return GetRedoList(true); }
		}
		#endregion

		#region ** internal methods

		internal void InitIfNeeded(C1WebBrowserBase browser)
		{ 
			// Has no effect once a manager is held, so repeated calls are harmless; without a
			// browser or document nothing is set, not even the browser field.
			if (this.omgr != null || browser == null || browser.Document == null)
				return;
			
			// Both the service ID and the interface ID are the interface's GUID.
			Guid SID_SOleUndoManager = typeof(IOleUndoManager).GUID;
			Guid IID_IOleUndoManager = typeof(IOleUndoManager).GUID;
			this.browser = browser;
			
			//This code is from http://support.microsoft.com/kb/216474
			//The IOleUndoManager interface is exposed as a service by the MSHTML document, 
			//not the IHTMLDocument2.  So we need to QueryService the document, instead of 
			//trying to cast it
			HTML.IServiceProvider isp = this.browser.Document as HTML.IServiceProvider;
			IntPtr ptr = IntPtr.Zero;
			isp.QueryService(ref SID_SOleUndoManager, ref IID_IOleUndoManager, out ptr);
			
			//Get a .NET object for the unmanaged pointer.
			this.omgr = (IOleUndoManager) Marshal.GetObjectForIUnknown(ptr);
			Marshal.Release(ptr); //we can release the COM reference count since the RCW maintains a reference whilst its in scope.

			if (this.omgr == null)
				return;

			// The designer is registered only when a manager was obtained, because its key
			// handling calls Undo and Redo.
			handler = new UndoRedoEditDesigner(this);
			Common.RegisterDesigner(this.browser.Document, handler);
		}

		/// <summary>
		/// Only the manager is released; browser and handler stay, so a later InitIfNeeded queries
		/// again and registers a new designer.
		/// </summary>
		internal void Reset()
		{
			if(this.omgr != null) 
				Common.ReleaseComObject(this.omgr);
			this.omgr = null;
		}

		internal string[] GetUndoList(bool getReadableDescriptions)
		{
			if (this.omgr == null)
				return new string[] { };
			
			IEnumOleUndoUnits enm = omgr.EnumUndoable() ;
			string[] result = FillList(enm, getReadableDescriptions);
			Common.ReleaseComObject(enm);

			return result;
		}

		internal string[] GetRedoList(bool getReadableDescriptions)
		{
			if (this.omgr == null)
				return new string[] { };

			IEnumOleUndoUnits enm = omgr.EnumRedoable() ;
			string[] result = FillList(enm, getReadableDescriptions);
			Common.ReleaseComObject(enm);
			
			return result;
		}

		/// <summary>
		/// Clears by disabling and then re-enabling the manager; does nothing before
		/// initialization.
		/// </summary>
		internal void Clear()
		{ 
			if(omgr == null)
				return;

			omgr.Enable(false);
			omgr.Enable(true);
		}
		#endregion

		#region ** private methods

		// fill array of undouble/redoble operations
		private string[] FillList(IEnumOleUndoUnits en, bool getReadableDescriptions)
		{
			List<string> lst = new List<string>();

			IntPtr unkn = IntPtr.Zero;
			string descr = null;
			unkn = IntPtr.Zero;
			while (true)
			{
				int n;
				// Fetches one unit per call and stops when fewer than one comes back or the
				// pointer is null.
				en.Next(1, out unkn, out n);
				if (n != 1 || unkn == IntPtr.Zero)
					break;

				IOleUndoUnit u = (IOleUndoUnit)Marshal.GetObjectForIUnknown(unkn);
				u.GetDescription(out descr);

				if (descr != MSH.Action)
					lst.Insert(0, getReadableDescriptions ? GetReadableName(descr) : descr);

				Common.ReleaseComObject(u);
			}

			return lst.ToArray();
		}

		private string GetUndoName(IEnumOleUndoUnits en)
		{
			string description = "";
			IntPtr unk = System.IntPtr.Zero;
			int fetched = 0;
			IOleUndoUnit unit = null;
			bool stop = false;
			// Stops at the first unit whose description is not MSH.Action; if the enumerator runs
			// out first, stop stays false and the result is empty.
			while (!stop)
			{
				en.Next(1, out unk, out fetched);
				if (fetched != 1 || unk == IntPtr.Zero)
					break;

				unit = (IOleUndoUnit)Marshal.GetObjectForIUnknown(unk);
				unit.GetDescription(out description);
				stop = description != MSH.Action;
				Common.ReleaseComObject(unit);
			}
			if (!stop)
				return "";

			return GetReadableName(description);
		}
		
		private bool IsUndoAvailable()
		{
			IEnumOleUndoUnits enm = omgr.EnumUndoable();

			bool res = IsEnumItemsExist(enm);
			Common.ReleaseComObject(enm);
			
			return res;
		}

		private bool IsRedoAvailable()
		{
			IEnumOleUndoUnits enm = omgr.EnumRedoable();

			bool res = IsEnumItemsExist(enm);
			Common.ReleaseComObject(enm);

			return res;
		}

		/// <summary>
		/// Peeks at one item and releases the raw pointer it received, since only the fetched count
		/// matters.
		/// </summary>
		private bool IsEnumItemsExist(IEnumOleUndoUnits en)
		{
			IntPtr unk = System.IntPtr.Zero;
			int fetched = 0;
			
			en.Next(1, out unk, out fetched);

			if (fetched == 1 && unk != IntPtr.Zero)
				Marshal.Release(unk);

			return (fetched == 1);
		}
		
		// finds the undo unit to undo to and the name of its transaction
		private IOleUndoUnit GetUndoUnit(int count, out string trid)
		{
			trid = null;

			IEnumOleUndoUnits enm = omgr.EnumUndoable();
			// Holds the candidate units; positions list.Count - count through list.Count - 1 are
			// examined below.
			Common.LoopList list = new Common.LoopList(count, true);

			IntPtr unk = System.IntPtr.Zero;

			int fetched;
			string description = null;
			IOleUndoUnit unit = null;
			while (true)
			{
				int res = enm.Next(1, out unk, out fetched);
				if (res != 0 || fetched != 1 || unk == IntPtr.Zero)
					break;
				
				unit = (IOleUndoUnit)Marshal.GetObjectForIUnknown(unk);
				// The raw pointer is released once the wrapper exists; the wrapper holds its own
				// reference.
				Marshal.Release(unk);
				
				unit.GetDescription(out description);
				// MSH.Action units are released at once and are never undo targets.
				if (description != MSH.Action)
					list.Add(unit);
				else
					Common.ReleaseComObject(unit);
			}
			Common.ReleaseComObject(enm);

			// transaction name for the last operations
			for (int i = count; i > 0; i--)
			{
				IOleUndoUnit x = list.GetValue(list.Count - i, false) as IOleUndoUnit;
				x.GetDescription(out description);
				if (description.StartsWith(CmdID.TransactionID))
				{
					trid = description;
					break;
				}
			}
			
			// The same position as the scan's first entry is returned as the unit to undo to.
			IOleUndoUnit result = list.GetValue(list.Count - count, true) as IOleUndoUnit;
			
			return result;
		}

		private IOleUndoUnit GetRedoUnit(int count, out string trid)
		{
			trid = null;

			IEnumOleUndoUnits enm = omgr.EnumRedoable();
			Common.LoopList list = new Common.LoopList(count, true);

			IntPtr unk = System.IntPtr.Zero;

			int fetched;
			string description = null;
			IOleUndoUnit unit = null;
			bool readRedo = false;

			while (true)
			{
				int res = enm.Next(1, out unk, out fetched);
				if (res != 0 || fetched != 1 || unk == IntPtr.Zero)
					break;

				unit = (IOleUndoUnit)Marshal.GetObjectForIUnknown(unk);
				Marshal.Release(unk);

				unit.GetDescription(out description);
				// Unlike undo, Action units are kept, but the unit right after one is dropped: X,
				// Action, Y, Z keeps X, Action and Z.
				if (!readRedo)
					list.Add(unit);
				else
					Common.ReleaseComObject(unit);

				readRedo = description == MSH.Action;
			}
			Common.ReleaseComObject(enm);

			// transaction name for the last operations
			for (int i = count; i > 0; i--)
			{
				IOleUndoUnit x = list.GetValue(list.Count - i, false) as IOleUndoUnit;
				x.GetDescription(out description);
				if (description.StartsWith(CmdID.TransactionID))
				{
					trid = description;
					break;
				}
			}

			IOleUndoUnit nextRes = list.GetValue(list.Count - count, true) as IOleUndoUnit;
			return nextRes;
		}

		// makes human-readable name of transaction (removes the transaction id prefix)
		private string GetReadableName(string readableName)
		{
			if (readableName.StartsWith(CmdID.TransactionID))
			{
				string res = readableName.Substring(CmdID.TransactionID.Length);
				int index = res.IndexOf("-");
				if (index >= 0)
					res = res.Substring(index + 1);
				
				return res;
			}
			
			return readableName;
		}

		/// <summary>
		/// Event-handler forms of a single-step Undo and Redo.
		/// </summary>
		private void OnUndo(object sender, EventArgs e)
		{
			Undo();
		}

		private void OnRedo(object sender, EventArgs e)
		{
			Redo();
		}
		#endregion

		/// <summary>
		/// Edit designer whose only active hook is TranslateAccelerator; the other hooks return 1.
		/// </summary>
		class UndoRedoEditDesigner : IHTMLEditDesigner
		{
			History owner;

			public UndoRedoEditDesigner(History parent)
			{
				this.owner = parent;
			}

			#region IHTMLEditDesigner Members

			public int PreHandleEvent(int inEvtDispId, IHTMLEventObj pIEventObj)
			{
				return 1;
			}

			public int PostHandleEvent(int inEvtDispId, IHTMLEventObj pIEventObj)
			{
				return 1;
			}

			public int TranslateAccelerator(int inEvtDispId, IHTMLEventObj pIEventObj)
			{
				#region Case undo/redo
				if (pIEventObj.CtrlKey)
				{
					if (pIEventObj.keyCode == 'Z' || pIEventObj.keyCode == 'Y')
					{
						// Only keydown triggers an action, and never while an undo or redo of this
						// history is running; any other Ctrl+Z or Ctrl+Y event type still returns
						// 0 below.
						if (pIEventObj.EventType == "keydown" && !this.owner.inTransaction)
						{
							// there can be typed ctrl+Z
							// we cann't do it throught ole notification, because IE dose not throw any exeptions if record was got from empty stack
							if (pIEventObj.keyCode == 'Z')
								this.owner.Undo();
							if (pIEventObj.keyCode == 'Y')
								this.owner.Redo();
						}
						return 0; //S_FALSE;
					}
				} 
				#endregion

				return 1;
			}

			public int PostEditorEventNotify(int inEvtDispId, IHTMLEventObj pIEventObj)
			{
				return 1;
			}

			#endregion
		}
	}
}
