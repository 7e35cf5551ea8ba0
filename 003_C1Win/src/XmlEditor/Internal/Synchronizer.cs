/*
 * Keeps the browser's editing document and the underlying XML document in step, in both
 * directions. Browser change notifications are translated into XML by HTMLSynchronizer while the
 * XML document is locked, and a SyncException falls back to a full resynchronisation. XML change
 * events are recorded in XmlChangedElements, and outside a transaction they are pushed to the
 * browser immediately through ApplyChanges. A single-level transaction snapshots the document
 * element so that rollback can restore it, while commit applies the recorded changes once. Before
 * the first head-section change, a version is saved under a placeholder name that ApplyChanges
 * later renames with the real title.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using C1.Win.XmlEditor.Internal.HTML;

namespace C1.Win.XmlEditor.Internal
{
	/// <summary>
	/// Controls the simultaneous change of both an editing document area 
	/// and an underlying xml document.
	/// </summary>
	internal class Synchronizer
	{
        /// <summary>
        /// Backing delegate for OnXmlDocumentChanged, invoked at the end of ApplyChanges.
        /// </summary>
        private DocumentChangedEventHandler _eventDocumentChanged;
        internal event DocumentChangedEventHandler OnXmlDocumentChanged
        {
            add { _eventDocumentChanged += value; }
            remove { _eventDocumentChanged -= value; }
        }

		#region Members

		private C1XmlEditor _designer;
		private C1WebBrowserBase _browser;
		private EditorXmlDocument _document;
		private XmlChangedElements _changedElements;
		private HTMLSynchronizer _HTMLSynchronizer;

		/// <summary>
		/// Used as a stack, but BeginTransaction allows at most one entry.
		/// </summary>
		private List<Transaction> _transactions;
		/// <summary>
		/// Set by the before-head-change handler and cleared by ApplyChanges once the head version
		/// has been saved.
		/// </summary>
		private bool _saveHeadSection;
		private bool _wasHeadChanged;
		/// <summary>
		/// Name of the version saved before a head change; it contains the placeholder that
		/// ApplyChanges replaces with the title.
		/// </summary>
		private string _headVersionName;

		#endregion Members

		#region Constructors

		public Synchronizer(C1XmlEditor editor, C1WebBrowserBase browser, EditorXmlDocument xmlDocument)
		{
			_designer = editor;
			_browser = browser;
            _document = xmlDocument;

            _browser.OnNotifyChange += new NotifyChangeEventHandler(OnEditorNotifyChange);
            _document.OnChange += new XmlNodeChangedEventHandler(OnXmlDocumentChange);
            _document.OnBeforeChangeHeadSection += new XmlNodeChangedEventHandler(OnXmlDocumentBeforeChangeHeadSection);

			_saveHeadSection = false;
			_wasHeadChanged = false;
			//
			_headVersionName = null;
			_changedElements = new XmlChangedElements(editor, browser);
			_HTMLSynchronizer = new HTMLSynchronizer(editor);
		     //
			_transactions	= new List<Transaction>();
		}

		#endregion Constructors

		#region Public methods

		/// <summary>
		/// Starting the outermost transaction discards recorded changes, and a second Begin while
		/// one is open throws. The transaction remembers the current change count so rollback can
		/// trim later records. Under the document lock, it deep-clones the document element into a
		/// fragment; an empty document stores null.
		/// </summary>
		public void BeginTransaction(string title)
		{
			if (_transactions.Count == 0)
			{
				// Remove all recorded changes because we won't be able to create
				// designer's UI if there already are.

				_changedElements.RemoveFrom(0);
			}

			if (_transactions.Count == 1)
				throw new InvalidOperationException("Nested transactions are not allowed.");

			Transaction transaction = new Transaction(title, _changedElements.Count);
			XmlDocumentFragment cloneDocumentElement = null;

            if (_document != null && _document.Document != null &&
                _document.Document.DocumentElement != null) // document isn't empty
            {
                try
                {
                    _document.Lock();

                    cloneDocumentElement = _document.Document.CreateDocumentFragment();
                    cloneDocumentElement.AppendChild(_document.Document.DocumentElement.CloneNode(true));
                }
                finally
                {
                    _document.Unlock();
                }
            }			
				
			transaction.XmlCloneDocument = cloneDocumentElement;

			_transactions.Add(transaction);
		}

		/// <summary>
		/// Applies all recorded changes under the transaction's title, then closes the transaction.
		/// </summary>
		public void CommitTransaction()
		{
			if (_transactions.Count > 0)
			{
				string title = _transactions[_transactions.Count - 1].Title;

				if (_transactions.Count == 1)
					ApplyChanges(title, true);
        		
				_transactions.RemoveAt(_transactions.Count - 1);
			}
		}

		/// <summary>
		/// Restores the snapshot and drops changes recorded since Begin; nothing is pushed to the
		/// browser here.
		/// </summary>
		public void RollbackTransaction()
		{
			if (_transactions.Count > 0)
			{
				RestoreLastTransaction();
				_transactions.RemoveAt(_transactions.Count - 1);
			}
		}

        public bool HasOpenTransaction()
        {
            return (_transactions.Count > 0);
        }

		#endregion

		#region Event Handling
		/// <summary>
		/// The XML document stays locked for the whole translation and is unlocked on every path.
		/// When the notification carries an action description, that version is restored first.
		/// Exceptions other than SyncException propagate after the unlock.
		/// </summary>
		private void OnEditorNotifyChange(object sender, NotifyChangeEventArgs e)
		{
            _document.Lock();
			try
			{
                bool wasPhrasedElementChanged = false;

                if (e.SourceChangeActionDescription != null)
                    _document.RestoreVersion(e.SourceChangeActionDescription);

				_HTMLSynchronizer.Synchronize(sender as C1WebBrowserBase, _document.Document, e, out wasPhrasedElementChanged);
			}
			catch (SyncException)
			{
                _HTMLSynchronizer.Synchronize(sender as C1WebBrowserBase, _document.Document);
			}
			catch
			{
				throw;
			}
			finally
			{
				// now it's safe to unlock documents
                _document.Unlock();
			}

			_wasHeadChanged = false;
		}

		/// <summary>
		/// Add returns a name only when a recorded event completes a change, since one edit can
		/// raise several XML events. Changes are applied immediately only when no transaction is
		/// open.
		/// </summary>
		private void OnXmlDocumentChange(object sender, XmlNodeChangedEventArgs e)
		{
			// ProcessInstruction changed - 2 events
			// Attributes action changed - 3 events, order - old value, delete, add
			// and other...

            string transactionName = _changedElements.Add(e);
			
            if (transactionName != null && _transactions.Count == 0)
            {
                ApplyChanges(transactionName,
                    e.Action != XmlNodeChangedAction.Remove);
            }
		}

		/// <summary>
		/// Only the first head change before ApplyChanges saves a version; later ones just keep the
		/// flag set.
		/// </summary>
		private void OnXmlDocumentBeforeChangeHeadSection(object sender, XmlNodeChangedEventArgs e)
		{
			if (!_saveHeadSection)
			{
				_headVersionName = _document.SaveVersion(Const.IDs.TransactionTitleWildSpace, true, false);
			}

			_saveHeadSection = true;
		}

		#endregion

		#region Private methods
        
        /// <summary>
        /// Applies changes.
        /// </summary>
        /// <param name="title">The name of execution version.</param>
        /// <param name="isExecution">Value indicates that we need save version for undo in future.</param>
        private void ApplyChanges(string title, bool isExecution)
		{
            // Captured before the flag is cleared below, so the raised event reports whether a
            // head version was saved.
            bool saveHeadSection = _saveHeadSection;

			if (_wasHeadChanged)
				return;

            // The table selection is stored before the browser document is rewritten, and restored
            // in the outer finally with any error swallowed.
            _designer.Selection.StoreTableSelection();

            try
            {
                try
                {
                    string versionName = null;

                    if (_headVersionName != null)
                    {
                        // The placeholder in the saved head version name is replaced with the
                        // title, so the version is listed under the transaction's title.
                        versionName = _headVersionName.Replace(Const.IDs.TransactionTitleWildSpace, title);
                        _document.ReplaceVersionName(_headVersionName, versionName);
                    }
                    else
                    {
                        versionName = title;
                    }
                    
                    // Browser notifications stay locked while changes are written into the
                    // browser, and are unlocked in finally even if Apply throws.
                    _browser.LockNotifyChanges();

                    _changedElements.Apply(_browser.Document, versionName);                
                    // Records are cleared once applied, so the same change is not applied twice.
                    _changedElements.RemoveFrom(0);

                    if (_saveHeadSection)
                    {
                        _document.SaveVersion(title, false, true);
                        _document.CleanUnusedVersions();
                    }

                    _saveHeadSection = false;
                    _headVersionName = null;
                }
                finally
                {
                    _browser.UnlockNotifyChanges();
                }
            }
            finally
            {
                try
                {
                    _designer.Selection.RestoreTableSelection();
                }
                catch
                {
                    // selection's restoring mustn't affect the changed document operation.
                }
            }

            try
            {
                // Raised after the selection has been restored; a handler's exception is
                // swallowed.
                if (_eventDocumentChanged != null)
                    _eventDocumentChanged(this, new DocumentChangedEventArgs(saveHeadSection));
            }
            catch
            {
                // mustn't affect the changing operation.
            }
		}

		/// <summary>
		/// Three cases: a non-empty snapshot replaces the current document element, or is appended
		/// if the document is now empty; an empty snapshot removes the current document element.
		/// The snapshot fragment was created by the same document, so its node can be inserted
		/// without importing it.
		/// </summary>
		private void RestoreLastTransaction()
		{
			try
			{
				_document.Lock();

				Transaction transaction = _transactions[_transactions.Count - 1];

                XmlDocumentFragment cloneDocumentElement = transaction.XmlCloneDocument;

                // if document wasn't empty then we should return back the "work document" 
                if (cloneDocumentElement != null &&
                    cloneDocumentElement.FirstChild != null)
                {
                    XmlNode newNode = cloneDocumentElement.FirstChild;

                    if (_document != null && _document.Document != null)
                    {
                        if (_document.Document.DocumentElement != null)
                        {
                            // document isn't empty now
                            XmlNode oldNode = _document.Document.DocumentElement;

                            _document.Document.ReplaceChild(newNode, oldNode);
                        }
                        else
                        {
                            // document was rolbacked as empty - there is no need to clear it here
                            _document.Document.AppendChild(newNode);
                        }
                    }
                }
                else if (_document != null && _document.Document != null &&
                    _document.Document.DocumentElement != null)
                {
                    _document.Document.RemoveChild(_document.Document.DocumentElement);
                }

				_changedElements.RemoveFrom(transaction.ChangedElementsIndex);
			}
			finally
			{
				_document.Unlock();
			}
		}
		#endregion Private methods

		#region Inner Classes
		/// <summary>
		/// Snapshot and bookkeeping for one open transaction; a null or empty title becomes "Edit
		/// document".
		/// </summary>
		private class Transaction
		{
			public XmlDocumentFragment	XmlCloneDocument;
			public string				Title;
			public int					ChangedElementsIndex;

			public Transaction(string title, int changedElementsIndex)
			{
				Title = (title != null && title != string.Empty) ? title : "Edit document";
				ChangedElementsIndex = changedElementsIndex;
			}
		}
		#endregion Inner Classes
	}
}
