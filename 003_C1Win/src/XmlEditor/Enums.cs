using System;
using System.Xml;

namespace C1.Win.XmlEditor
{
	/// <summary>The editor's three views; WYSIWYG is the design view under its other name.</summary>
	public enum EditorMode
	{
		Design = 0,
		Source = 1,
		Preview = 2,
		WYSIWYG = Design
	}

	public enum XhtmlType
	{
		Strict,
		Transitional
	}

	public enum DialogType
	{
		Find,
		Replace,
		Image,
		Hyperlink,
		Bookmark,
		FlashMovie,
		NewTable
	}

	public enum C1StyleType
	{
		Any,
		Character,
		Paragraph,
		List,
		Table
	}

	public enum ConvertExtraWhitespacesMode
	{
		None,
		Allow,
		Remove,
		ToNBSP
	}

	public enum ApplyStyleAction
	{
		Apply,
		Skip
	}

	public interface IApplyStyleBehaviour
	{
		void BeforeApplying();
		void StyleApplying(XmlNode node, ref ApplyStyleAction action);
		void StyleApplied(XmlNode node, ApplyStyleAction action);
		void OnValidate(ref bool validate);
		void AfterApplying();
	}

	public delegate bool CustomValidateErrorDialog();
	public delegate void BeforeModeChangeEventHandler(object sender, BeforeModeChangeEventArgs e);
	internal delegate void DocumentChangedEventHandler(object sender, DocumentChangedEventArgs e);
}

namespace C1.Win.XmlEditor.ToolStrips
{
	public enum CommandButton
	{
		None, Bold, Italic, Underline, Strikethrough, ClearFormatting, Subscript, Superscript, SmallFont, BigFont,
		Left, Center, Right, Justify, New, Open, Save, Print, Cut, Copy, Paste, Undo, Redo, SelectAll, Find, Replace,
		Design, Source, Preview, Table, Picture, Hyperlink, Bookmark, FlashMovie, InsertRowAbove, InsertRowBelow,
		InsertColumnBefore, InsertColumnAfter, TableProperties, RowProperties, ColumnProperties, CellProperties,
		DeleteTable, DeleteRow, DeleteColumn
	}

	public enum CommandComboBox
	{
		Style
	}

	[Flags]
	public enum Modifiers
	{
		Control = 1,
		Alt = 2,
		Shift = 4,
		ControlShift = Control | Shift
	}
}

namespace C1.Win.XmlEditor.UICustomization
{
	public enum SizeType
	{
		Pixel,
		Percent
	}

	public enum HorizontalAlignment
	{
		Default,
		Left,
		Center,
		Right
	}

	public enum VerticalAlignment
	{
		Default,
		Top,
		Middle,
		Bottom
	}

	public interface IBookmarkItemDialog
	{
		void BindData(XHTMLBookmarkItem item);
		bool Show(C1XmlEditor editor);
	}

	public interface IHyperlinkItemDialog
	{
		void BindData(XHTMLHyperlinkItem item);
		bool Show(C1XmlEditor editor);
	}

	public interface IImageItemDialog
	{
		void BindData(XHTMLImageItem item);
		bool Show(C1XmlEditor editor);
	}

	public interface IFlashMovieItemDialog
	{
		void BindData(XHTMLFlashMovieItem item);
		bool Show(C1XmlEditor editor);
	}

	public interface IRowItemDialog
	{
		void BindData(XHTMLRowItem item);
		bool Show(C1XmlEditor editor);
	}

	public interface ITableItemDialog
	{
		void BindData(XHTMLTableItem item);
		bool Show(C1XmlEditor editor);
	}

	public interface ICellItemDialog
	{
		void BindData(XHTMLCellItem item);
		bool Show(C1XmlEditor editor);
	}

	public interface IColumnItemDialog
	{
		void BindData(XHTMLColumnItem item);
		bool Show(C1XmlEditor editor);
	}

	public interface IFormattingDialog
	{
		void BindData(FormattingSupport formatting);
		bool Show(C1XmlEditor editor);
	}

	public interface IFindReplaceDialog
	{
		void BindData(FindReplaceSupport findReplace);
		void Show(C1XmlEditor editor, bool replace);
	}
}

namespace C1.Win.XmlEditor.Internal
{
	internal enum XHTMLTagIndexes
	{
		Anchor,
		Bookmark,
		Hyperlink,
		Image,
		Object,
		Table,
		TableCell,
		TableColumn,
		TableRow
	}

	internal enum TableAction
	{
		Merge,
		Split,
		InsertAbove,
		InsertBelow,
		InsertBefore,
		InsertAfter,
		DeleteTable,
		DeleteRows,
		DeleteColumns
	}

	internal enum CreateElementMethod
	{
		Undefined,
		LeftInside,
		RightInside,
		LeftNeighbour,
		RightNeighbour,
		ReplaceContent
	}

	internal enum ElementComparePosition
	{
		Unsupported,
		Equal,
		Parent,
		Child,
		Left,
		Right
	}

	public enum ValidateErrorType
	{
		Error,
		Warning,
		Fatal
	}

	internal enum HTMLDataObjectMode
	{
		Standard,
		Clipboard,
		HTML,
		Text
	}

	public enum D2HWebBrowserModes
	{
		Default,
		DownloadOnly,
		ShowImages,
		ShowAllMedia
	}

	/// <summary>The HTML editing mode of the editor is its design view.</summary>
	internal static class C1XmlEditorMode
	{
		public const EditorMode HTMLEditor = EditorMode.Design;
	}

	internal delegate void NotifyChangeEventHandler(object sender, NotifyChangeEventArgs e);
	internal delegate void HTMLEventHandler(object sender, HTMLEventArgs e);
	internal delegate void NotifyDropEventHandler(object sender, NotifyDropEventArgs e);
	internal delegate void GotoErrorEventHandler(object sender, GotoErrorEventArgs e);

}

namespace C1.Win.Util.Sgml
{
	internal delegate void FixupDelegate(System.Xml.XmlDocument doc);
}
