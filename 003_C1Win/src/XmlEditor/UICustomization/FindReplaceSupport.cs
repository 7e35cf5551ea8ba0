using System;
using System.Windows.Forms;
using C1.Win.XmlEditor.Internal;
using C1.Win.XmlEditor.Internal.HTML;
using C1.Win.XmlEditor.UICustomization;

namespace C1.Win.XmlEditor.UICustomization
{
    /// <summary>
    /// Contains members that defines &quot;Find&quot; and &quot;Replace&quot; functions support in
    /// the XML Editor.
    /// </summary>
	public class FindReplaceSupport
	{
		#region Implementation
		private C1XmlEditor fw;
		private bool fInit = false; //whether RangeObject and other objects needed to calculate FRange is initilized.
		private bool fReplaceAll = false;
		private bool fReSearch = false; //whether need to restart Search after a wrap is finished.

		private IHTMLDocument2 fDoc = null;
		private IMarkupServices fms = null;
		private IHTMLTxtRange fRange = null;
		private IMarkupPointer fSelStart = null;
		private IMarkupPointer fSelEnd = null;

		/// <summary>
		/// The following status is used for the find and replace between the dialog and UI manager.
		/// </summary>
		private bool _searchUp = false;
		private bool _matchWholeWord = false;
		private bool _matchCase = false;
		private string _sStr = null;
		private string _rStr = null;

		private IFindReplaceDialog dlgFindReplace = null;
		private bool needCreateNewDialog = true;

		internal FindReplaceSupport(C1XmlEditor editor)
		{
			this.dlgFindReplace = null;
			this.fw = editor;
			fw.ModeChanged += new EventHandler(EditorModeChanged_Click);
			fw.SelectionChanged += new EventHandler(SelectionChanged);
			needCreateNewDialog = true;
			if(editor != null)
				editor.VisibleChanged += new EventHandler(WindowDeActivated);
		}

		/// <summary>
		/// Specifies whether the find direction is up or down -- until the end of the document.
		/// </summary>
		public bool SearchUp
		{
			get{ return _searchUp;}
			set{ _searchUp = value;}
		}

		/// <summary>
		/// Specifies whether to match the whole word.
		/// </summary>
		public bool MatchWholeWord
		{
			get{ return _matchWholeWord;}
			set{ _matchWholeWord = value;}
		}

		/// <summary>
		/// Specifies whether to match the word by case sensitive.
		/// </summary>
		public bool MatchCase
		{
			get{ return _matchCase;}
			set{ _matchCase = value;}
		}

		/// <summary>
		/// Specifies the search pattern.
		/// </summary>
		public string SearchPattern
		{
			get{ return _sStr;}
			set{ _sStr = value;}
		}

		/// <summary>
		/// Specifies the replace pattern.
		/// </summary>
		public string ReplacePattern
		{
			get{ return _rStr;}
			set{ _rStr = value;}
		}

		/// <summary>
		/// Finds the next instance of the find pattern when
		/// the Find or Replace dialog box is active. 
		/// </summary>
		public void FindNext()
		{
			if( !String.IsNullOrEmpty(SearchPattern) )
			{
				if( fReplaceAll )
					UpdateLastPosition();
				Find();
				fReplaceAll = false;
			}
		}

		/// <summary>
		/// Replaces the current word with the current selection pattern.
		/// </summary>
		public void Replace()
		{
			// fRange is set only after Show or FindNext has read the selection. Calling this
			// earlier dereferences null.
			if( !String.IsNullOrEmpty(fRange.text) )
				fRange.text = ReplacePattern;

			Find();
			fReplaceAll = false;
		}

		/// <summary>
		/// Replaces all instances of the find text with the replace 
		/// text when the Replace dialog box is active. 
		/// </summary>
		public void ReplaceAll()
		{
			Cursor cur = null;
			Form dlg = dlgFindReplace != null && dlgFindReplace is Form ? dlgFindReplace as Form : null;
			if( dlg != null )
			{
				cur = dlg.Cursor;
				dlg.Cursor = Cursors.WaitCursor;
			}
			// Lets the wait cursor paint before the replace loop blocks the UI thread.
			Application.DoEvents();
			int replaceCount = 0;
			try
			{
				// Moving by the largest count puts the range at one end of the document: the end
				// when searching up, the start otherwise. The loop then covers the whole document
				// once.
				fRange.move("character", ((SearchUp == true) ? int.MaxValue : -int.MaxValue));
				while(fRange.findText(_sStr, Int32.MaxValue, GetFindFlags()))
				{
					fRange.text = _rStr;
					// Collapsing toward the search direction starts the next search after the
					// replaced text. Replacement text that contains the pattern is therefore not
					// matched again, so the loop ends.
					fRange.collapse(((SearchUp == true)? true : false));
					replaceCount ++;
				}
			}
			finally
			{
				fReplaceAll = false;

				if( dlg != null )
				{
					dlg.Cursor = cur;
				}
				OperationFinished( replaceCount );
			}
		}

		internal void OnCloseDialog()
		{
			this.needCreateNewDialog = true;
			this.fw.Focus();
		}

		/// <summary>
		/// shows the find/replace dialog.
		/// </summary>
		internal void Show(bool startWithFindDialog)
		{
			// A new dialog starts from the current selection. A dialog that is being reused keeps
			// its last position unless the cached objects were dropped.
			if( needCreateNewDialog || !fInit )
			{
				UpdateLastPosition();
				UpdateLastRange();
			}
			dlgFindReplace = fw.CustomDialogs.FindReplaceDialog;
			if( dlgFindReplace == null )
			{
				dlgFindReplace = fw.StandardDialogs.FindReplaceDialog;
			}
			if( dlgFindReplace == null )
				return;

			if( needCreateNewDialog )
			{
				dlgFindReplace.BindData(this);
				if( dlgFindReplace is Form )
					(dlgFindReplace as Form).FormClosing += new FormClosingEventHandler(OnCloseDialog);
				needCreateNewDialog = false;
			}

			dlgFindReplace.Show(fw, startWithFindDialog);
		}

		internal virtual void Dispose()
		{
			CleanResources();
		}

		#region Event handlers
		private void SelectionChanged(object sender, EventArgs e)
		{
			// Makes the next FindNext take its origin from the new selection rather than continue
			// from the old one.
			fReplaceAll = true;
		}

		private void EditorModeChanged_Click(object sender, EventArgs e)
		{
			// The document changes with the mode, so the cached COM objects are dropped. Setting
			// fReplaceAll makes the next FindNext rebuild them.
			CleanResources();
			fReplaceAll = true;
			if( dlgFindReplace != null && dlgFindReplace is Form )
				(dlgFindReplace as Form).Hide();
		}

		private void WindowDeActivated(object sender, EventArgs e)
		{
			if( dlgFindReplace != null && dlgFindReplace is Form )
				(dlgFindReplace as Form).Hide();
		}

		private void OnCloseDialog( object sender, FormClosingEventArgs e )
		{
			if( e.CloseReason == CloseReason.UserClosing)
			{
				if( sender is Form )
				{
					// The close is cancelled and the form hidden so the same dialog can be shown
					// again. Show binds it anew because needCreateNewDialog is reset.
					e.Cancel = true;
					(sender as Form).Hide();
				}
				//if the current form is our dialog, we unbind the dialog from FRS
				Common.UnbindControl(dlgFindReplace as Control, this);

				OnCloseDialog();

				if( dlgFindReplace is Form )
					(dlgFindReplace as Form).FormClosing -= new FormClosingEventHandler(OnCloseDialog);
			}
		}
		#endregion

		#region Find/Replace core codes
		private void Find()
		{
			fRange.collapse(((SearchUp == true)?true:false));

			//asset if insertion point is inside the existing selection
			if( IsSearchWrapped() )
			{
				OperationFinished(-1); //Return back if it is wrapped search
				return;
			}

			//find one and only one instance of the search pattern in the
			//direction specified by SearchUp.
			if( fRange.findText(SearchPattern, Int32.MaxValue, GetFindFlags()) == true )
			{
				if( !IsSearchWrapped() )
				{
					fRange.select(); //select the found word to make it become visible
					return;
				}
				//It is the end of document, need handle wrap
				OperationFinished(-1);
				return;
			}

			//search pattern was not found before wrap.
			//move insertion point to other end of the document
			if( fReSearch == false )
			{
				// Set before the second search, so a search that fails again after the jump
				// reports completion instead of jumping once more.
				fReSearch = true; //avoid recursivly
				fRange.move("character", ((SearchUp == true) ? int.MaxValue : -int.MaxValue));

				//find one and only one instance of the search pattern in the
				//direction specified by SearchUp.
				if( fRange.findText(SearchPattern, Int32.MaxValue, GetFindFlags()) ==true)
				{
					if( !IsSearchWrapped() )
					{
						fRange.select();
						return;
					}
					OperationFinished(-1);
					return;
				}
			}

			OperationFinished(-1);
		}

		private void UpdateLastRange()
		{
			// Collapses the range onto the starting point and clears the wrap state, so the next
			// Find begins a fresh pass from there.
			fms.MoveRangeToPointers(fSelStart, fSelStart, fRange);
			fSelEnd.MoveToPointer(fSelStart);
			fReSearch = false;
		}

		private bool IsSearchWrapped()
		{
			// Puts fSelEnd at the start of the current range so it can be compared with the
			// starting point in fSelStart.
			fms.MovePointersToRange(fRange, fSelEnd, null);
			bool result = false;
			// Before the search has gone round the document end, no position counts as wrapped.
			// After that, reaching or passing the starting point ends the search.
			if(fReSearch)
			{
				if (this.SearchUp == false)
					fSelEnd.IsRightOfOrEqualTo(fSelStart, out result);
				else
					fSelEnd.IsLeftOfOrEqualTo(fSelStart, out result);
			}
			return result;
		}

		//Notify the user the find/replace operation progress is finished
		private void OperationFinished(int replaceCount)
		{
			UpdateLastRange();
			fRange.select();
			// A negative count comes from plain Find and gives the message without a replacement
			// count.
			string msg = replaceCount >= 0 ? 
				String.Format("Finished searching the document. {0} occurence(s) replaced.", replaceCount) : 
				"Finished searching the document.";
			MessageBox.Show(msg, fw.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);			
		}

		private  void InitDoc()
		{
			CleanResources();
			if( fw.Mode == EditorMode.Design )
			{
				fDoc = fw.Design.Document;
			}
			else if( fw.Mode == EditorMode.Source )
			{
				fDoc = fw.Source.Document;
			}
			else
			{
				fDoc = fw.Preview.Document;
			}
			// The document object is queried for IMarkupServices. The pointers and ranges below
			// all depend on that interface.
			fms = fDoc as IMarkupServices;
			fms.CreateMarkupPointer(out fSelStart);
			fms.CreateMarkupPointer(out fSelEnd);
			IHTMLBodyElement body = fDoc.body as IHTMLBodyElement;
			fRange = body.createTextRange();
			// The body is released once the range exists. The range stays usable, and fRange is
			// released in CleanResources.
			Common.ReleaseComObject(body);
			fInit = true;
		}

		private void UpdateLastPosition()
		{
			if( !fInit )
				InitDoc();

			//Get the current selection
			IHTMLSelectionObject IS = fDoc.selection as IHTMLSelectionObject;
			object obj = IS.CreateRange();
			if( obj is ISegmentList )
			{
				fms.CreateMarkupPointer(out fSelStart);
				IMarkupPointer adjPointer;
				fms.CreateMarkupPointer(out adjPointer);
				ISegmentList sgList = obj as ISegmentList;
				ISegmentListIterator sgIterator;
				sgList.CreateIterator(out sgIterator);
				sgIterator.First();
				ISegment sg;
				sgIterator.Current(out sg);
				sg.GetPointers(fSelStart, adjPointer);
				fms.MoveRangeToPointers(fSelStart, adjPointer, fRange);
				if( !String.IsNullOrEmpty(fRange.text) )
				{
					// Seeds the search pattern from the selected text, with surrounding whitespace
					// trimmed and line breaks turned into single spaces.
					_sStr = fRange.text.Trim().Replace("\r\n", " ");
				}

				Common.ReleaseComObject(adjPointer);
				Common.ReleaseComObject(sgIterator);
				Common.ReleaseComObject(sg);
				sgList = null;
			}
			Common.ReleaseComObject(obj);
			Common.ReleaseComObject(IS);
			// The start of the selection becomes the search origin that wrap detection compares
			// against.
			fRange.collapse(true);
			fms.MovePointersToRange(fRange, fSelStart, null);
			fReplaceAll = false;
		}

		private int GetFindFlags()
		{
			// Bit 1 makes findText search backward. The match flags are added on top of it.
			int flags = 0;
			//initializes the flags to look for up or down
			if(SearchUp == true)
				flags++;
			//add matching whole word, if desired
			if(_matchWholeWord == true)
				flags += (int)_FINDTEXT.FINDTEXT_WHOLEWORD;
			//add matching case, if desired
			if(_matchCase == true)
				flags += (int)_FINDTEXT.FINDTEXT_MATCHCASE;

			return flags;
		}

		private void CleanResources()
		{
			fInit = false;
			fDoc = null;
			fms = null;
			if( fRange != null )
			{
				Common.ReleaseComObject(fRange);
				fRange = null;
			}
			if( fSelStart != null )
			{
				Common.ReleaseComObject(fSelStart);
				fSelStart = null;
			}
			if( fSelEnd != null )
			{
				Common.ReleaseComObject(fSelEnd);
				fSelEnd = null;
			}
		}
		#endregion
		#endregion
	}
}
