/*
 * Base class for XHTML items that are edited through dialogs. LoadXml parses a node with the
 * subclass's ParseSourceNode and keeps a shallow clone as the baseline that DataChanged compares
 * with StateEqual. RunItemDialog binds the item to whichever typed dialog interface the dialog
 * object implements and shows it. NewItem and ApplyChanges then write the state back with BuildXml
 * inside an editor transaction, raising BeforeCompleteChanges before the commit. The protected
 * helpers read and write attributes, parse alignment and size values, build anchor templates from
 * the selection, and can copy media files into the project.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using C1.Win.XmlEditor.Internal;
using System.IO;
using System.Windows.Forms;

namespace C1.Win.XmlEditor.UICustomization
{
	/// <summary>
	/// The <see cref="C1.Win.XmlEditor.UICustomization.XHTMLItemBase"/> class provides base methods for itemes specified in the document.
	/// </summary>
	public abstract class XHTMLItemBase
	{
		protected XmlNode		_sourceNode = null;
		protected C1XmlEditor	_editor;
		private bool			_isEditMode;
		private bool			_applyButtonVisible;
		/// <summary>
		/// Shallow copy taken in LoadXml; it serves as the baseline that DataChanged compares the
		/// live state against.
		/// </summary>
		private XHTMLItemBase	_defaultState;
		string					_documentName = string.Empty;
		/// <summary>
		/// Set through the DataChanged setter to flag edits that StateEqual cannot see, and cleared
		/// on every LoadXml.
		/// </summary>
		bool					_hasTextChanges = false;

		/// <summary>
		/// Raised inside the open transaction, so changes made by a handler are committed or rolled
		/// back with the item's own changes.
		/// </summary>
		internal event EventHandler BeforeCompleteChanges;
		internal event EventHandler ItemPropertiesChanged;

		internal XHTMLItemBase(C1XmlEditor editor)
		{
			_editor = editor;
		}

		protected virtual void RaiseItemPropertiesChanged()
		{
			if (ItemPropertiesChanged != null)
			{
				ItemPropertiesChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Edits the existing item.
		/// </summary>
		/// <param name="sourceNode">Item source node.</param>
		/// <param name="itemDialog">Item dialog to edit conrols properties.</param>
		internal virtual void EditItem(XmlNode sourceNode, object itemDialog)
		{
			LoadXml(sourceNode);
			if (RunItemDialog(itemDialog, true))
			{
				ApplyChanges();
			}
		}

		/// <summary>
		/// Creates a new item.
		/// </summary>
		/// <param name="itemDialog">Item dialog to control properties.</param>
		internal virtual bool NewItem(object itemDialog)
		{
			// The node is built and placed at the selection before the commit; SetCustomSelection
			// runs only after a successful commit. On failure the transaction is rolled back, the
			// exception is swallowed, and true is still returned.
			SetDefaults();
			if (!RunItemDialog(itemDialog, false))
			{
				return false;
			}
			_editor.BeginTransaction("Insert item");
			try
			{
				_sourceNode = GetNodeTemplate();
				BuildXml();
				C1TextRange range = _editor.GetSelectionRanges();
				if (range != null && range.IsPositioned)
				{
					range.SetXmlElement(_sourceNode as XmlElement);
				}
				if (BeforeCompleteChanges != null)
				{
					BeforeCompleteChanges(this, EventArgs.Empty);
				}
				_editor.CommitTransaction();
				SetCustomSelection(range);
			}
			catch
			{
				_editor.RollbackTransaction();
			}
			return true;
		}

		/// <summary>
		/// Applies all specified changes.
		/// </summary>
		public virtual void ApplyChanges()
		{
			// An edit with no changes since loading is skipped without opening a transaction; new
			// items are always written.
			if (_isEditMode && !DataChanged)
			{
				return;
			}
			_editor.BeginTransaction("Change item");
			try
			{
				BuildXml();
				if (BeforeCompleteChanges != null)
				{
					BeforeCompleteChanges(this, EventArgs.Empty);
				}
				_editor.CommitTransaction();
				// The node is reparsed after the commit so that the baseline matches what was
				// written.
				ReloadXml();
			}
			catch
			{
				_editor.RollbackTransaction();
			}
			RaiseItemPropertiesChanged();
		}

		/// <summary>
		/// Gets the associated editor. 
		/// </summary>
		internal C1XmlEditor Editor
		{
			get { return _editor; }
		}

		/// <summary>
		/// Specifies that the data was changed since the item was loaded or applied. 
		/// </summary>
		internal bool DataChanged
		{
			// True when text edits were flagged or when any compared field differs from the
			// snapshot taken at load.
			get { return _hasTextChanges || !this.StateEqual(_defaultState); }
			set { _hasTextChanges = value; }
		}

		/// <summary>
		/// Returns an <see cref="System.Xml.XmlNode"/> associated with the item. 
		/// </summary>
		internal XmlNode XmlNode
		{
			get { return _sourceNode; }
		}

		/// <summary>
		/// Repopulates the specified dialog based on the specified node.
		/// </summary>
		/// <param name="sourceNode">Node which contains some properties.</param>
		internal void LoadXml(XmlNode sourceNode)
		{
			_sourceNode = sourceNode;
			ParseSourceNode();
			// MemberwiseClone copies fields shallowly, so reference-type fields such as lists are
			// shared with the live item, and only values reassigned since loading differ.
			_defaultState = MemberwiseClone() as XHTMLItemBase;
			_hasTextChanges = false;
		}

		/// <summary>
		/// Reloads item data from <see cref="System.Xml.XmlNode"/>. 
		/// </summary>
		internal void ReloadXml()
		{
			LoadXml(_sourceNode);
		}

		/// <summary>
		/// Compares a current state with a stored state.
		/// </summary>
		/// <param name="item">Current item to compare.</param>
		/// <returns>True if the states are equal, otherwise false.</returns>
		protected abstract bool StateEqual(XHTMLItemBase item);

		/// <summary>
		/// Parses the associated attributes of the XmlNode.
		/// </summary>
		protected abstract void ParseSourceNode();

		/// <summary>
		/// Converts the current state to the XmlNode.
		/// </summary>
		protected abstract void BuildXml();

		/// <summary>
		/// Gets or sets the document name. 
		/// </summary>
		public string DocumentName
		{
			get { return _documentName; }
			set { _documentName = value; }
		}

		/// <summary>
		/// Indicates whether an item editor opened in edit or create mode.
		/// </summary>
		public bool IsEditMode
		{
			get { return _isEditMode; }
		}

		/// <summary>
		/// Indicates whether an user can modify properties of the item.
		/// </summary>
		public bool ApplyButtonVisible
		{
			get { return _applyButtonVisible; }
		}

		/// <summary>
		/// Returns a <see cref="HorizontalAlignment"/> value corresponding to the specified string. 
		/// </summary>
		public static HorizontalAlignment StringToHAlign(string value)
		{
			// Matches the lowercased enum name exactly, so "center" gives Center, while "Center"
			// or "justify" fall back to Default.
			if (value.Equals(GetStringValue(HorizontalAlignment.Left)))
			{
				return HorizontalAlignment.Left;
			}
			if (value.Equals(GetStringValue(HorizontalAlignment.Center)))
			{
				return HorizontalAlignment.Center;
			}
			if (value.Equals(GetStringValue(HorizontalAlignment.Right)))
			{
				return HorizontalAlignment.Right;
			}
			return HorizontalAlignment.Default;
		}

		/// <summary>
		/// Returns a <see cref="VerticalAlignment"/> value corresponding to the specified string. 
		/// </summary>
		public static VerticalAlignment StringToVAlign(string value)
		{
			if (value.Equals(GetStringValue(VerticalAlignment.Top)))
			{
				return VerticalAlignment.Top;
			}
			if (value.Equals(GetStringValue(VerticalAlignment.Middle)))
			{
				return VerticalAlignment.Middle;
			}
			if (value.Equals(GetStringValue(VerticalAlignment.Bottom)))
			{
				return VerticalAlignment.Bottom;
			}
			return VerticalAlignment.Default;
		}

		/// <summary>
		/// Gets the node template for the item. 
		/// </summary>
		protected virtual XmlNode GetNodeTemplate()
		{
			return null;
		}

		protected virtual void SetCustomSelection(C1TextRange range)
		{			
		}

		/// <summary>
		/// Sets the associated properties of the dialog with the default values. 
		/// </summary>
		protected virtual void SetDefaults()
		{
		}

		protected XmlNode SelectSingleNode(string path)
		{
			// Binds the prefix "xhtml" to the source node's namespace, so paths like "xhtml:td"
			// can be used against the document.
			XmlNamespaceManager namespaceManager = new XmlNamespaceManager(_sourceNode.OwnerDocument.NameTable);
			namespaceManager.AddNamespace("xhtml", _sourceNode.NamespaceURI);
			return _sourceNode.SelectSingleNode(path, namespaceManager);
		}

		protected XmlNode CreateElement(string tag)
		{
			// The element is created in the source node's namespace, so it matches its siblings.
			return _sourceNode.OwnerDocument.CreateElement(tag, _sourceNode.NamespaceURI);
		}

		protected void ReadHorAlignAttribute(XmlAttributeCollection attrs, ref HorizontalAlignment target)
		{
			XmlAttribute attr = attrs["align"];
			if (attr != null)
			{
				target = StringToHAlign(attr.Value);
			}
		}

		protected void ReadVertAlignAttribute(XmlAttributeCollection attrs, ref VerticalAlignment target)
		{
			XmlAttribute attr = attrs["valign"];
			if (attr != null)
			{
				target = StringToVAlign(attr.Value);
			}
		}

		/// <summary>
		/// "50%" gives Percent and 50, and "120" gives Pixel and 120. A value such as "120px" fails
		/// the conversion and turns useSize off, though sizeType is still set. A missing attribute
		/// leaves all three references unchanged.
		/// </summary>
		protected void ReadSizeAttribute(XmlAttributeCollection attrs, string attrName, ref bool useSize, ref SizeType sizeType, ref int sizeValue)
		{
			XmlAttribute attr = attrs[attrName];
			if (attr != null)
			{
				useSize = true;
				string attrValue = attr.Value;
				sizeType = attrValue.IndexOf('%') < 0 ? SizeType.Pixel : SizeType.Percent;
				try
				{
					sizeValue = Convert.ToInt32(sizeType == SizeType.Percent ? attrValue.Substring(0, attrValue.Length - 1) : attrValue);
				}
				catch
				{
					useSize = false;
				}
			}
		}

		/// <summary>
		/// With removeDefault true, the attribute is removed and attrValue is ignored; otherwise it
		/// is created or replaced.
		/// </summary>
		protected void WriteAttribute(string attrName, string attrValue, bool removeDefault)
		{
			if (removeDefault)
			{
				_sourceNode.Attributes.RemoveNamedItem(attrName);
				return;
			}
			XmlAttribute attribute = _sourceNode.OwnerDocument.CreateAttribute(attrName);
			attribute.Value = attrValue;
			_sourceNode.Attributes.SetNamedItem(attribute);
		}

		/// <summary>
		/// Returns a URI relative to the document's folder only when a file outside the project, or
		/// outside the document's folder if no project path is set, is copied after the user
		/// agrees. Every other outcome, including a refusal, cancelling the save dialog or an
		/// exception, returns null.
		/// </summary>
		protected string TryGetLocalPath(string src)
		{
			string result = null;
			try
			{
				if (_editor.FileName == null)
				{
					return null;
				}
				string absPath = FileWorks.GetPathFromUri(_editor.FileName, src);
				if (absPath == null)
				{
					return null;
				}
				string fileDir = System.IO.Path.GetDirectoryName(_editor.FileName) + "\\";
				if (!FileWorks.IsPathWithinPath(absPath, _editor.ProjectPath ?? fileDir)
					&& MessageBox.Show(
					string.Format("It is recommended to store media files in the dedicated folder inside your project folder. Do you want to copy '{0}' to that folder?", absPath),
					Editor.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				{
					using (SaveFileDialog dialog = new SaveFileDialog())
					{
						string destDir = _editor.MediaPath ?? fileDir;
						// The save dialog filter allows only the source file's extension, for
						// example "*.png|*.png".
						dialog.Filter = "*" + Path.GetExtension(absPath) + "|*" + Path.GetExtension(absPath);
						dialog.FileName = Path.GetFileName(absPath);
						dialog.InitialDirectory = destDir;
						if (dialog.ShowDialog() == DialogResult.OK)
						{
							// An existing file at the chosen path is overwritten.
							File.Copy(absPath, dialog.FileName, true);
							return FileWorks.GetUriFromPath(fileDir, dialog.FileName);
						}
					}
				}
			}
			catch // ignored
			{
			}
			return result;
		}

		/// <summary>
		/// With a non-empty selection, the range is wrapped in a elements, and the behaviour object
		/// collects each one created. The first becomes the template and is already in the tree.
		/// Otherwise a detached a element is created in the document element's namespace, holding
		/// the selection's markup if any was captured. Callers check ParentNode to decide whether
		/// to insert it.
		/// </summary>
		protected XmlNode GetAnchorNodeTemplate(List<XmlNode> nodes)
		{
			XmlNode template = null;
			nodes.Clear();
			Range range = _editor.GetSelectionRange();
			string selHtml = string.Empty;
			if (range != null && range.IsPositioned && !range.IsEmpty)
			{
				selHtml = range.HtmlText;
				CallCommandApplyBehaviour behaviour = new CallCommandApplyBehaviour();
				range.ApplyStyle("a", null, behaviour);
				nodes.AddRange(behaviour.Nodes);
				template = nodes.Count > 0 ? nodes[0] : null;
			}
			if (template == null)
			{
				XmlDocument doc = _editor.Document;
				string docns = doc.DocumentElement == null ? null : doc.DocumentElement.NamespaceURI;
				template = doc.CreateElement("a", docns);
				if (!string.IsNullOrEmpty(selHtml))
				{
					template.InnerXml = selHtml;
				}
			}
			return template;
		}

		protected static string GetStringValue(HorizontalAlignment value)
		{
			// For example, HorizontalAlignment.Left gives "left", the form StringToHAlign matches.
			return value.ToString().ToLower();
		}

		protected static string GetStringValue(VerticalAlignment value)
		{
			return value.ToString().ToLower();
		}

		protected void CheckMinValue(ref int value, int minValue)
		{
			if (value < minValue)
			{
				value = minValue;
			}
		}

		private class CallCommandApplyBehaviour : IApplyStyleBehaviour
		{
			/// <summary>
			/// Reset in BeforeApplying and filled in StyleApplied with every node the a style was
			/// applied to.
			/// </summary>
			List<XmlNode> _xmlNodes;
			public List<XmlNode> Nodes
			{
				get { return _xmlNodes; }
			}
			#region IApplyStyleBehaviour Members
			public void BeforeApplying()
			{
				_xmlNodes = new List<XmlNode>();
			}
			public void StyleApplying(XmlNode node, ref ApplyStyleAction action)
			{
			}
			public void StyleApplied(XmlNode node, ApplyStyleAction action)
			{
				_xmlNodes.Add(node);
			}
			public void OnValidate(ref bool validate)
			{
			}
			public void AfterApplying()
			{
			}
			#endregion
		}

		/// <summary>
		/// The apply button is shown exactly when the dialog opens in edit mode.
		/// </summary>
		protected bool RunItemDialog(object itemDialog, bool isEditItemMode)
		{
			return RunItemDialog(itemDialog, isEditItemMode, isEditItemMode);
		}

		protected bool RunItemDialog(object itemDialog, bool isEditItemMode, bool applyButtonVisible)
		{
			// With no dialog, the result is false, and the edit mode and apply-button flags keep
			// their previous values.
			if (itemDialog == null)
			{
				return false;
			}
			_isEditMode = isEditItemMode;
			// The apply button is never offered when creating a new item.
			_applyButtonVisible = isEditItemMode ? applyButtonVisible : false;
			bool result = false;
			// The first interface the dialog implements decides the binding; if this item is not
			// of the matching type, the as cast passes null. A dialog that implements none of
			// these interfaces gives false.
			if (itemDialog is IBookmarkItemDialog)
			{
				(itemDialog as IBookmarkItemDialog).BindData(this as XHTMLBookmarkItem);
				result = (itemDialog as IBookmarkItemDialog).Show(_editor);
			}
			else if (itemDialog is IHyperlinkItemDialog)
			{
				(itemDialog as IHyperlinkItemDialog).BindData(this as XHTMLHyperlinkItem);
				result = (itemDialog as IHyperlinkItemDialog).Show(_editor);
			}
			else if (itemDialog is ICellItemDialog)
			{
				(itemDialog as ICellItemDialog).BindData(this as XHTMLCellItem);
				result = (itemDialog as ICellItemDialog).Show(_editor);
			}
			else if (itemDialog is IColumnItemDialog)
			{
				(itemDialog as IColumnItemDialog).BindData(this as XHTMLColumnItem);
				result = (itemDialog as IColumnItemDialog).Show(_editor);
			}
			else if (itemDialog is IImageItemDialog)
			{
				(itemDialog as IImageItemDialog).BindData(this as XHTMLImageItem);
				result = (itemDialog as IImageItemDialog).Show(_editor);
			}
			else if (itemDialog is IFlashMovieItemDialog)
			{
				(itemDialog as IFlashMovieItemDialog).BindData(this as XHTMLFlashMovieItem);
				result = (itemDialog as IFlashMovieItemDialog).Show(_editor);
			}
			else if (itemDialog is IRowItemDialog)
			{
				(itemDialog as IRowItemDialog).BindData(this as XHTMLRowItem);
				result = (itemDialog as IRowItemDialog).Show(_editor);
			}
			else if (itemDialog is ITableItemDialog)
			{
				(itemDialog as ITableItemDialog).BindData(this as XHTMLTableItem);
				result = (itemDialog as ITableItemDialog).Show(_editor);
			}
			// Unbinding runs whatever the dialog returned, and also for an unrecognised dialog
			// type.
			C1.Win.XmlEditor.Internal.Common.UnbindControl(itemDialog as Control, this);
			return result;
		}
	}
}
