using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace C1.Win.XmlEditor.Internal
{
	/// <summary>
	/// The editor's XmlDocument with its change notifications and its named versions. A version is a
	/// copy of the document element saved under an undo unit's name, so undo and redo in the views
	/// can bring the XML back to the state that unit left.
	/// </summary>
	internal class EditorXmlDocument
	{
		private C1XmlEditor _editor;
		private XmlDocument _document;
		private int _lockCount;
		private int _versionCounter;
		private Dictionary<string, XmlNode> _versions = new Dictionary<string, XmlNode>();

		public event XmlNodeChangedEventHandler OnChange;
		public event XmlNodeChangedEventHandler OnBeforeChangeHeadSection;

		public EditorXmlDocument(C1XmlEditor editor)
		{
			_editor = editor;
			_document = new XmlDocument();
			_document.PreserveWhitespace = true;
			_document.XmlResolver = null;
			_document.NodeChanged += new XmlNodeChangedEventHandler(OnDocumentChanged);
			_document.NodeInserted += new XmlNodeChangedEventHandler(OnDocumentChanged);
			_document.NodeRemoved += new XmlNodeChangedEventHandler(OnDocumentChanged);
			_document.NodeChanging += new XmlNodeChangedEventHandler(OnDocumentChanging);
			_document.NodeInserting += new XmlNodeChangedEventHandler(OnDocumentChanging);
			_document.NodeRemoving += new XmlNodeChangedEventHandler(OnDocumentChanging);
		}

		public XmlDocument Document
		{
			get { return _document; }
		}

		/// <summary>While locked (calls nest), changes raise no events.</summary>
		public void Lock()
		{
			_lockCount++;
		}

		public void Unlock()
		{
			if (_lockCount > 0)
				_lockCount--;
		}

		private void OnDocumentChanging(object sender, XmlNodeChangedEventArgs e)
		{
			if (_lockCount == 0 && OnBeforeChangeHeadSection != null && IsInHead(e.Node, e.OldParent ?? e.NewParent))
				OnBeforeChangeHeadSection(this, e);
		}

		private void OnDocumentChanged(object sender, XmlNodeChangedEventArgs e)
		{
			if (_lockCount == 0 && OnChange != null)
				OnChange(this, e);
		}

		private static bool IsInHead(XmlNode node, XmlNode parent)
		{
			for (XmlNode n = parent ?? node; n != null; n = n.ParentNode)
			{
				if (n.NodeType == XmlNodeType.Attribute)
					n = ((XmlAttribute)n).OwnerElement;
				if (n == null)
					break;
				if (n.Name == "head")
					return true;
			}
			return false;
		}

		/// <summary>
		/// The document as XHTML text. For the preview, the editor's element ids are left out; for the
		/// design view they stay, since they tie the shown elements to the XML ones.
		/// </summary>
		public string GetValue(bool forPreview, bool keepIds)
		{
			if (_document.DocumentElement == null)
				return string.Empty;
			if (keepIds && !forPreview)
				return _document.OuterXml;
			XmlDocument copy = (XmlDocument)_document.CloneNode(true);
			if (!keepIds)
				XmlNodeHelper.RemoveIDs(copy.DocumentElement);
			return copy.OuterXml;
		}

		/// <summary>Writes the document, without the editor's ids, to a file path or a Stream.</summary>
		public bool Save<T>(T target, bool convertToUTF8)
		{
			XmlDocument copy = (XmlDocument)_document.CloneNode(true);
			XmlNodeHelper.RemoveIDs(copy.DocumentElement);
			Encoding encoding;
			_editor.XMLValidator.CorrectCharset(copy, convertToUTF8, out encoding);
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Encoding = convertToUTF8 || encoding == null ? new UTF8Encoding(false) : encoding;
			settings.OmitXmlDeclaration = true;
			// The loaded document points at the editor's temporary DTD; the file gets the public
			// XHTML 1.0 DOCTYPE of the editor's XHTML type instead.
			if (copy.DocumentType != null)
				copy.RemoveChild(copy.DocumentType);
			bool strict = _editor.XhtmlType == XhtmlType.Strict;
			XmlWriter writer = target is string ? XmlWriter.Create(target as string, settings) : XmlWriter.Create(target as Stream, settings);
			using (writer)
			{
				writer.WriteDocType("html", strict ? "-//W3C//DTD XHTML 1.0 Strict//EN" : "-//W3C//DTD XHTML 1.0 Transitional//EN",
					strict ? "http://www.w3.org/TR/xhtml1/DTD/xhtml1-strict.dtd" : "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd", null);
				copy.DocumentElement.WriteTo(writer);
			}
			return true;
		}

		/// <summary>
		/// Saves a copy of the document under a name. With uniqueName the name gets the transaction
		/// prefix and a number, so several versions of one title can stand side by side; with
		/// overwrite an existing version of that name is replaced. Returns the name used.
		/// </summary>
		public string SaveVersion(string name, bool uniqueName, bool overwrite)
		{
			if (uniqueName)
				name = Const.IDs.TransactionID + (++_versionCounter).ToString() + "-" + name;
			if (!overwrite && _versions.ContainsKey(name))
				return name;
			// Cloning inside the document raises its node events; they are no edit.
			Lock();
			try
			{
				_versions[name] = _document.DocumentElement != null ? _document.DocumentElement.CloneNode(true) : null;
			}
			finally
			{
				Unlock();
			}
			return name;
		}

		/// <summary>Puts the document back to the version of that name, if there is one.</summary>
		public void RestoreVersion(string name)
		{
			XmlNode version;
			if (name == null || !_versions.TryGetValue(name, out version))
				return;
			Lock();
			try
			{
				XmlNode copy = version != null ? version.CloneNode(true) : null;
				if (_document.DocumentElement != null && copy != null)
					_document.ReplaceChild(copy, _document.DocumentElement);
				else if (copy != null)
					_document.AppendChild(copy);
				else if (_document.DocumentElement != null)
					_document.RemoveChild(_document.DocumentElement);
			}
			finally
			{
				Unlock();
			}
		}

		public void ReplaceVersionName(string oldName, string newName)
		{
			XmlNode version;
			if (oldName == null || newName == null || !_versions.TryGetValue(oldName, out version))
				return;
			_versions.Remove(oldName);
			_versions[newName] = version;
		}

		/// <summary>Drops the versions no undo or redo unit of the editor names any more.</summary>
		public void CleanUnusedVersions()
		{
			List<string> used = new List<string>();
			used.AddRange(_editor.History.GetUndoList(false));
			used.AddRange(_editor.History.GetRedoList(false));
			List<string> names = new List<string>(_versions.Keys);
			foreach (string name in names)
			{
				if (!used.Contains(name))
					_versions.Remove(name);
			}
		}
	}
}
