/*
 * Edits the bookmark anchor at the editor's current position and manages the document's list of
 * named anchors. On construction it builds a Bookmark for every xhtml a element that carries a
 * name attribute. A dialog can rename, select or mark bookmarks as removed in that list.
 * ApplyChanges and NewItem validate the name with CheckCurrentBookmark, then, inside one editor
 * transaction, delete the anchors of removed bookmarks and write the name attribute. Bookmark
 * objects call back into this item through SetHasRemovedBookmarks and LoadXml.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using C1.Win.XmlEditor.Internal;
using C1.Win.Util;

namespace C1.Win.XmlEditor.UICustomization
{
	/// <summary>
	///     This class contains information about xhtml bookmark item and provides methods to change it.
	/// </summary>
	public class XHTMLBookmarkItem : XHTMLItemBase
	{
		#region Constructor

		internal XHTMLBookmarkItem( C1XmlEditor editor ) : base( editor )
		{
			CreateBookmarkList();
		}

		#endregion

		#region XHTMLItemBase Members

		/// <summary>
		///     Method checks, whether the current and the specified bookmark item have equal state.
		/// </summary>
		/// <param name="item">The specified <see cref="XHTMLItemBase">item</see> which has to be compared with this instance.</param>
		/// <returns>"True" if the current item is equal to item argument; otherwise, "false".</returns>
		protected override bool StateEqual( XHTMLItemBase item )
		{
			XHTMLBookmarkItem xhtmlItem = item as XHTMLBookmarkItem;
			// Pending removals make the states unequal, so DataChanged reports a change even when
			// the name and text are untouched.
			return Text == xhtmlItem.Text && Name == xhtmlItem.Name && !bookmarksRemoved;
		}

		/// <summary>
		///     Method parses the source node and gets all needed properties for bookmark item.
		/// </summary>
		protected override void ParseSourceNode()
		{
			bookmarkName = XmlNodeHelper.ReadStringAttribute( _sourceNode.Attributes, "name", String.Empty );
			bookmarkText = _sourceNode.InnerText;
			// Text that is only whitespace is shown as a placeholder label instead.
			if ( String.IsNullOrEmpty( bookmarkText.Trim() ) )
				bookmarkText = "(Selection in document)";

			// Marks the listed bookmark whose name matches the loaded node, ignoring case, as
			// selected; every other one is deselected.
			foreach ( Bookmark bookmark in bookmarks )
				bookmark.SetSelected( string.Compare( bookmarkName, bookmark.Name, true ) == 0 );
		}

		/// <summary>
		///     Method makes xml for the current instance of bookmark item.
		/// </summary>
		protected override void BuildXml()
		{
			WriteAttribute( "name", Name, false );
		}

		protected override XmlNode GetNodeTemplate()
		{
			return GetAnchorNodeTemplate( anchorNodes );
		}

		internal override void EditItem( XmlNode sourceNode, object itemDialog )
		{
			LoadXml( sourceNode );

			// The apply button is offered only when the edited anchor already has a name
			// attribute.
			if ( RunItemDialog( itemDialog, true, ( _sourceNode.Attributes[ "name" ] != null ) ) )
				ApplyChanges();
		}

		internal override bool NewItem( object itemDialog )
		{
			bool result = false;
			SetDefaults();

			if ( itemDialog != null )
				result = RunItemDialog( itemDialog, false );

			// A new anchor is made only when there is no source node and a name was entered; with
			// an existing node and a name, only its attribute is rewritten.
			bool needMakeNewElement = _sourceNode == null && !String.IsNullOrEmpty( bookmarkName );
			bool needEditElement = _sourceNode != null && !String.IsNullOrEmpty( bookmarkName );

			if ( result )
			{
				// A transaction is opened only when there is something to write or remove, so
				// cancelling or entering no name leaves no undo entry.
				if ( needMakeNewElement || needEditElement || bookmarksRemoved )
				{
					_editor.BeginTransaction( "Insert item" );
					try
					{
						if ( needMakeNewElement )
						{
							_sourceNode = GetNodeTemplate();
							// A template taken from wrapping the selection is already in the tree;
							// only a detached new element is inserted at the selection.
							if ( _sourceNode.ParentNode == null )
							{
								Range range = _editor.GetSelectionRange();
								if ( range != null && range.IsPositioned )
									range.InsertXmlElement( _sourceNode as XmlElement );
							}
						}

						if ( needMakeNewElement || needEditElement )
							BuildXml();

						RemoveBookmarksFromDocument();

						_editor.CommitTransaction();
					}
					catch
					{
						// A failure is rolled back and not rethrown, so the return value still
						// reports whether the dialog was accepted.
						_editor.RollbackTransaction();
					}
				}
			}
			return result;
		}

		#endregion XHTMLItemBase Members

		#region Properties

		/// <summary>
		///     Gets the text of the current bookmark item.
		/// </summary>
		public string Text
		{
			get { return bookmarkText; }
		}

		/// <summary>
		///     Gets or sets the name of the bookmark.
		/// </summary>
		public string Name
		{
			get
			{
				return bookmarkName;
			}
			set
			{
				bookmarkName = value;
			}
		}

		/// <summary>
		///     Gets the list of named XHTML elements.
		/// </summary>
		public Bookmarks Bookmarks
		{
			get { return bookmarks; }
		}

		/// <summary>
		///     Checks whether the current bookmark is empty.
		/// </summary>
		public bool IsEmpty
		{
			get { return emptyBookmark; }
		}

		#endregion Properties
		#region Methods

		internal void SetEmpty( bool value )
		{
			emptyBookmark = value;
		}

		internal void SetText( string value )
		{
			bookmarkText = value != null ? value : "";
		}

		internal void SetHasRemovedBookmarks( bool value )
		{
			bookmarksRemoved = value;
		}

		/// <summary>
		/// Selects the first bookmark that is not removed after currentBookmark, or else the last
		/// one that is not removed before it. With [A, B (current), C (removed), D], D is selected.
		/// With [A, B (current), C (removed)], A is selected. If currentBookmark is not in the
		/// list, nothing changes.
		/// </summary>
		internal void SelectNearestBookmark( Bookmark currentBookmark )
		{
			Bookmark prevBookmark = null;
			bool needSelect = false;

			foreach ( Bookmark bookmark in bookmarks )
			{
				if ( needSelect && !bookmark.IsRemoved )
				{
					bookmark.SetSelected( true );
					return;
				}

				if ( currentBookmark == bookmark )
					needSelect = true;
				else if ( !bookmark.IsRemoved )
					prevBookmark = bookmark;
			}
				
			if ( needSelect && prevBookmark != null )
				prevBookmark.SetSelected( true );
		}

		private void CreateBookmarkList()
		{
			// Bookmark is associated with any xhtml anchor xml element which has name attribute.
			List<Bookmark> newBookmarks = new List<Bookmark>();

			XmlDocument doc = _editor.Document;
			XmlNamespaceManager nsmgr = new XmlNamespaceManager( doc.NameTable );
			nsmgr.AddNamespace( "xhtml", doc.DocumentElement.NamespaceURI );

			// The prefix is bound to the document element's namespace, so anchors in that
			// namespace match.
			XmlNodeList nodes = doc.SelectNodes( "//xhtml:a[@name]", nsmgr );
			foreach ( XmlNode node in nodes )
			{
				newBookmarks.Add( new Bookmark( this, node.Attributes[ "name" ].InnerText, node ) );
			}

			bookmarks.LoadBookmarks( newBookmarks.ToArray() );
		}

		/// <summary>
		/// Deletes the anchor nodes of removed bookmarks and reloads the list with the rest.
		/// Because the kept bookmarks are gathered from last to first, the reloaded list is in the
		/// reverse of its previous order.
		/// </summary>
		private void RemoveBookmarksFromDocument()
		{
			bool needRemove = false;
			foreach ( Bookmark bookmark in bookmarks )
			{
				if ( bookmark.IsRemoved )
				{
					needRemove = true;
					break;
				}
			}

			if ( !needRemove )
				return;

			if ( _editor != null )
			{
				List<Bookmark> tmpBookmarks = new List<Bookmark>();
				for ( int i = bookmarks.Count - 1; i >= 0; i-- )
				{
					if ( bookmarks[ i ].IsRemoved )
						XmlNodeHelper.RemoveNode( bookmarks[ i ].Node, false, true );
					else
						tmpBookmarks.Add( bookmarks[ i ] );
				}

				bookmarks.LoadBookmarks( tmpBookmarks.ToArray() );
				bookmarksRemoved = false;
			}
		}

		/// <summary>
		/// Trims the entered name and stores it back. An empty name passes without checks. A name
		/// containing any character in invalidChars throws InvalidBookmarkNameException.
		/// </summary>
		public void CheckCurrentBookmark()
		{
			if ( bookmarkName != null )
				bookmarkName = bookmarkName.Trim();

			if ( String.IsNullOrEmpty( bookmarkName ) )
				return;

			if ( bookmarkName.IndexOfAny( invalidChars ) > -1 )
				throw new InvalidBookmarkNameException();

			if ( bookmarks.Count == 0 )
				return;

			StringList nameList = new StringList();
			StringList removedNameList = new StringList();
			Bookmark selectedBookmark = null;

			foreach ( Bookmark bookmark in bookmarks )
			{
				if ( bookmark.IsRemoved )
				{
					removedNameList.Add( bookmark.Name );
					continue;
				}

				nameList.Add( bookmark.Name );
				if ( bookmark.IsSelected )
					selectedBookmark = bookmark;
			}

			// A name already used by an active bookmark throws ExistingBookmarkException unless a
			// removed bookmark also has it or it is the selected bookmark's own name. For example,
			// entering "Intro" while the selected bookmark is "intro" passes, because that
			// comparison ignores case.
			if ( nameList.Contains( bookmarkName, true ) && !removedNameList.Contains( bookmarkName, true ) )
			{
				if ( selectedBookmark == null || ( selectedBookmark != null && String.Compare( bookmarkName, selectedBookmark.Name, true ) != 0 ) )
					throw new ExistingBookmarkException();
			}
		}

		/// <summary>
		///     Instructs the current XHTMLBookmarkItem to perform applying changes.
		/// </summary>
		public override void ApplyChanges()
		{
			if ( IsEditMode && !DataChanged )
				return;

			// Validation can throw here, before any transaction is opened or any bookmark is
			// changed.
			CheckCurrentBookmark();

			Bookmark selectedBookmark = null;
			foreach ( Bookmark bookmark in bookmarks )
			{
				if ( !bookmark.IsRemoved && bookmark.IsSelected )
				{
					selectedBookmark = bookmark;
					break;
				}
			}

			if ( selectedBookmark != null )
			{
				if ( String.IsNullOrEmpty( bookmarkName ) )
				{
					// Clearing the name of the selected bookmark marks it deleted, so
					// RemoveBookmarksFromDocument below removes its anchor.
					selectedBookmark.SetDeleted( true );
				}
				else if ( string.Compare( bookmarkName, selectedBookmark.Name, true ) != 0 )
				{
					selectedBookmark.SetName( bookmarkName );
				}
			}

			_editor.BeginTransaction( "Change item" );
			try
			{
				RemoveBookmarksFromDocument();
				BuildXml();
				_editor.CommitTransaction();
				// The item is reloaded after the commit, so the new state becomes the baseline for
				// DataChanged.
				ReloadXml();
			}
			catch
			{ _editor.RollbackTransaction(); }

			// Listeners are notified even when the transaction was rolled back.
			RaiseItemPropertiesChanged();
		}

		#endregion Methods

		#region Fields

		private string bookmarkText;
		private string bookmarkName ;
		private bool emptyBookmark;
		/// <summary>
		/// Set by Bookmark.Remove through SetHasRemovedBookmarks, and cleared once the removed
		/// anchors have been deleted from the document.
		/// </summary>
		private bool bookmarksRemoved;
		private char[] invalidChars = new char[] { '"', '\'', '#', '?', '<', '>' };

		private Bookmarks bookmarks = new Bookmarks();
		/// <summary>
		/// Filled by GetAnchorNodeTemplate with the anchors made by wrapping the selection.
		/// </summary>
		List<XmlNode> anchorNodes = new List<XmlNode>();

		#endregion
	}
}
