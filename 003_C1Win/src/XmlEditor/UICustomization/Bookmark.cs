using System;
using System.Xml;
using System.Collections.Generic;

namespace C1.Win.XmlEditor.UICustomization
{
	/// <summary>
	/// A bookmark bound to its document node. Removing it only sets a flag and tells the owner
	/// through SetHasRemovedBookmarks.
	/// </summary>
	public class Bookmark
	{
		private XHTMLBookmarkItem	_editor;
		private string				_name;
		private XmlNode				_node;
		private bool				_isDeleted = false;
		private bool				_isSelected = false;

		internal Bookmark(XHTMLBookmarkItem parent, string name, XmlNode node)
		{
			_editor = parent;
			_name = name;
			_node = node;
		}

		/// <summary>
		/// Gets the value of the bookmark.
		/// </summary>
		public string Name
		{
			get { return _name; }
		}

		/// <summary>
		/// Gets the deleted state of the bookmark object.
		/// </summary>
		public bool IsRemoved
		{
			get { return _isDeleted; }
		}

		/// <summary>
		/// Gets the selected state of the bookmark object.
		/// </summary>
		public bool IsSelected
		{
			get { return _isSelected; }
		}

		/// <summary>
		/// Sets selection for the bookmark.
		/// </summary>
		public void Select()
		{
			// A bookmark that is already selected or removed, or whose owner has no editor, does
			// nothing.
			if (_isSelected || this._isDeleted || _editor.Editor == null)
			{
				return;
			}
			// If moving the document selection fails, the failure is ignored and the owner still
			// loads the node below.
			try
			{
				Range range = new Range(_editor.Editor);
				range.MoveToNode(this.Node);
				range.Select();
			}
			catch
			{
			}
			_editor.LoadXml(this.Node);
		}

		/// <summary>
		/// Marks the bookmark as removed.
		/// </summary>
		public void Remove()
		{
			_isDeleted = true;
			_editor.SetHasRemovedBookmarks(true);
		}

		internal void SetName(string value)
		{
			this._name = value;
		}

		internal void SetSelected(bool value)
		{
			_isSelected = value;
			// Selecting one bookmark clears the flag on every other bookmark of the same owner, so
			// at most one stays selected. Passing false does not iterate, so there is no
			// recursion.
			if (value)
			{
				foreach (Bookmark bookmark in _editor.Bookmarks)
				{
					if (bookmark != this)
					{
						bookmark.SetSelected(false);
					}
				}
			}
		}

		internal void SetDeleted(bool value)
		{
			_isDeleted = value;
		}

		internal XmlNode Node
		{
			get { return _node; }
		}
	}

	/// <summary>
	/// Contains existing bookmarks in document.
	/// </summary>
	public class Bookmarks : IEnumerable<Bookmark>
	{
		private List<Bookmark> _bookmarks = new List<Bookmark>();

		internal Bookmarks()
		{
		}

		/// <summary>
		/// Gets bookmarks number.
		/// </summary>
		public int Count
		{
			get { return _bookmarks.Count; }
		}

		/// <summary>
		/// Gets bookmark at the specified index.
		/// </summary>
		/// <param name="index">Specified index.</param>
		public Bookmark this[int index]
		{
			get { return _bookmarks[index]; }
		}

		internal void LoadBookmarks(Bookmark[] bookmarks)
		{
			// Replaces the whole list; earlier entries are dropped.
			_bookmarks.Clear();
			_bookmarks.AddRange(bookmarks);
		}

		#region IEnumerable<Bookmark> Members

		IEnumerator<Bookmark> IEnumerable<Bookmark>.GetEnumerator()
		{
			return _bookmarks.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return _bookmarks.GetEnumerator();
		}

		#endregion
	}
}
