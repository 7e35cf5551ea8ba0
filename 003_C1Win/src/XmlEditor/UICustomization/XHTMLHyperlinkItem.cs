/*
 * Holds the attributes of one hyperlink anchor and writes them back to its XmlNode.
 * ParseSourceNode reads href, title, accesskey, tabindex and the target, which is stored in the
 * rel attribute with TargetPrefix in front. BuildXml writes these values back and removes empty
 * ones. The Target property translates between stored keys such as "_blank" and the labels in
 * _targets that a dialog shows. NewItem wraps the selection in anchors and, when wrapping produces
 * several anchors, copies the link attributes to each of them.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Collections;
using C1.Win.XmlEditor.Internal;

namespace C1.Win.XmlEditor.UICustomization
{
	/// <summary>
	/// The <see cref="C1.Win.XmlEditor.UICustomization.XHTMLHyperlinkItem"/> class provides hyperlink's properties that stored in the XmlNode.
	/// </summary>
	public class XHTMLHyperlinkItem : XHTMLItemBase
	{
		private const string TargetPrefix		= "c1";
		private const string DefaultTarget		= "";
		private const	string SelfTarget		= "_self";
		private const	string TopTarget		= "_top";
		private const	string BlankTarget		= "_blank";
		private const	string ParentTarget		= "_parent";

		private	string			_text;
		private	string			_href;
		private	string			_title;
		private	string			_accesskey;
		private	int				_tabindex;
		private	bool			_isEmpty;
		private string			_target;
		private Hashtable		_targets;
		/// <summary>
		/// Anchors made by GetAnchorNodeTemplate; the first one is the item's source node.
		/// </summary>
		List<XmlNode> _nodes = new List<XmlNode>();

		internal XHTMLHyperlinkItem(C1XmlEditor editor)
			: base(editor)
		{
			FillTargets();
		}

		protected override bool StateEqual(XHTMLItemBase item)
		{
			XHTMLHyperlinkItem xhtmlItem = item as XHTMLHyperlinkItem;
			return (this.Text == xhtmlItem.Text)
				&& (this.Href == xhtmlItem.Href)
				&& (this.Title == xhtmlItem.Title)
				&& (this.AccessKey == xhtmlItem.AccessKey)
				&& (this.TabIndex == xhtmlItem.TabIndex)
				&& (this.Target == xhtmlItem.Target);
		}

		protected override void ParseSourceNode()
		{
			_href = XmlNodeHelper.ReadStringAttribute(this._sourceNode.Attributes, "href", string.Empty);
			_title = XmlNodeHelper.ReadStringAttribute(this._sourceNode.Attributes, "title", string.Empty);
			_accesskey = XmlNodeHelper.ReadStringAttribute(this._sourceNode.Attributes, "accesskey", string.Empty);
			_tabindex = XmlNodeHelper.ReadIntAttribute(this._sourceNode.Attributes, "tabindex", 0);
			_target = XmlNodeHelper.ReadStringAttribute(this._sourceNode.Attributes, "rel", string.Empty);
			// The prefix is stripped, so a rel of TargetPrefix followed by "_blank" is held as
			// "_blank".
			if (_target.StartsWith(TargetPrefix))
			{
				_target = _target.Remove(0, TargetPrefix.Length);
			}
			_text = this._sourceNode.InnerText;
			if (string.IsNullOrEmpty(_text.Trim()))
			{
				_text = "(Selection in document)";
			}
			// A negative tabindex is raised to 0, which BuildXml treats as no attribute.
			CheckMinValue(ref _tabindex, 0);
		}

		protected override void BuildXml()
		{
			// href is always written, with "#" when it is empty; title, accesskey, a zero tabindex
			// and an empty target remove their attributes instead.
			WriteAttribute("href", string.IsNullOrEmpty(Href) ? "#" : Href, false);
			WriteAttribute("title", Title, string.IsNullOrEmpty(Title));
			WriteAttribute("accesskey", AccessKey, string.IsNullOrEmpty(AccessKey));
			WriteAttribute("tabindex", TabIndex.ToString(), TabIndex == 0);
			WriteAttribute("rel", TargetPrefix + _target, string.IsNullOrEmpty(_target));
			// Text is written only for an anchor with no selected content, because otherwise it
			// would replace the wrapped selection.
			if (this.IsEmpty)
			{
				_sourceNode.InnerText = this.Text;
			}
		}

		protected override XmlNode GetNodeTemplate()
		{
			return GetAnchorNodeTemplate(_nodes);
		}

		internal override void EditItem(XmlNode sourceNode, object itemDialog)
		{
			LoadXml(sourceNode);
			if (RunItemDialog(itemDialog, true, this._sourceNode.Attributes["href"] != null))
			{
				ApplyChanges();
			}
		}

		internal override bool NewItem(object itemDialog)
		{
			bool result = false;
			SetDefaults();
			if (itemDialog != null)
			{
				result = RunItemDialog(itemDialog, false);
			}
			if (!result)
			{
				return false;
			}
			_editor.BeginTransaction("Insert item");
			try
			{
				_sourceNode = GetNodeTemplate();
				BuildXml();
				// Wrapping a selection that spans several blocks can produce more than one anchor,
				// and the extra ones need the same link attributes.
				if (_nodes.Count > 1)
				{
					UpdateElementLinks();
				}
				if (_sourceNode.ParentNode == null)
				{
					Range range = _editor.GetSelectionRange();
					if (range != null && range.IsPositioned)
					{
						range.InsertXmlElement(_sourceNode as XmlElement);
					}
				}
				_editor.CommitTransaction();
			}
			catch
			{
				_editor.RollbackTransaction();
			}
			// true is returned even after a rollback, because it reports only that the dialog was
			// accepted.
			return true;
		}

		/// <summary>
		/// WriteAttribute always targets _sourceNode, so the field is pointed at each extra anchor
		/// in turn and restored to the first one in finally. Only href, title and rel are copied.
		/// </summary>
		private void UpdateElementLinks()
		{
			try
			{
				for (int i = 1; i < _nodes.Count; i++)
				{
					_sourceNode = _nodes[i];
					WriteAttribute("href", string.IsNullOrEmpty(Href) ? "#" : Href, false);
					WriteAttribute("title", Title, string.IsNullOrEmpty(Title));
					WriteAttribute("rel", TargetPrefix + _target, string.IsNullOrEmpty(_target));
				}
			}
			finally
			{
				_sourceNode = _nodes[0];
			}
		}

		/// <summary>
		/// Gets or sets the hyperlink text.
		/// </summary>
		public string Text
		{
			get { return this._text; }
			set
			{
				// The text can change only for an empty link, matching BuildXml, which writes text
				// only in that case.
				if (this._isEmpty)
				{
					this._text = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the location (URL) of the linked object.
		/// </summary>
		public string Href
		{
			get { return this._href; }
			set { this._href = value; }
		}

		/// <summary>
		/// Gets or sets the advisory title for the link.
		/// </summary>
		public string Title
		{
			get { return this._title; }
			set { this._title = value; }
		}

		/// <summary>
		/// Gets or sets the keyboard shortcut to access the hyperlink element.
		/// </summary>
		public string AccessKey
		{
			get { return this._accesskey; }
			set { this._accesskey = value; }
		}

		/// <summary>
		/// Gets or sets the tabbing order of the link within a document.
		/// </summary>
		public int TabIndex
		{
			get { return this._tabindex; }
			set { this._tabindex = value; }
		}

		/// <summary>
		/// Gets or sets the target frame where the link's destination content will be loaded.
		/// </summary>
		public string Target
		{
			get
			{
				// Maps the stored key to its label, ignoring case: "_blank" gives "New window",
				// and null or "" gives "Default (none)". An unknown key is returned as it is.
				foreach (DictionaryEntry item in _targets)
				{
					if (string.Compare(item.Key as string, _target ?? "", true) == 0)
					{
						return item.Value as string;
					}
				}
				return _target;
			}

			set
			{
				// The reverse lookup: "new window" is stored as "_blank", and any unlisted value
				// is kept verbatim as a custom frame name.
				foreach (DictionaryEntry item in _targets)
				{
					if (string.Compare(item.Value as string, value, true) == 0)
					{
						_target = item.Key as string;
						return;
					}
				}
				_target = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether none of the selected text within the document is contained within the hyperlink tags.
		/// </summary>
		public bool IsEmpty
		{
			get { return this._isEmpty; }
		}

		internal void SetEmpty(bool value)
		{
			this._isEmpty = value;
		}

		internal void SetText(string value)
		{
			this._text = value ?? "";
		}

		private void FillTargets()
		{
			_targets = new Hashtable();
			_targets[DefaultTarget] = "Default (none)";
			_targets[SelfTarget] = "Same frame";
			_targets[TopTarget] = "Whole page";
			_targets[BlankTarget] = "New window";
			_targets[ParentTarget] = "Parent frame";
		}
	}
}
