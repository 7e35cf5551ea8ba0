namespace C1.Win.XmlEditor.UICustomization
{
    /// <summary>
    /// Class that defines what UI/standard dialog is used in the XML Editor.
    /// </summary>
	public class CustomDialogs
	{
		/// <summary>
		/// Represents the &quot;Bookmark&quot; dialog that is used to create or modify bookmarks in the XML Editor.
		/// </summary>
		public IBookmarkItemDialog BookmarkDialog;
		/// <summary>
		/// Represents the &quot;Hyperlink&quot; dialog used to create or modify hyperlinks in the XML Editor.
		/// </summary>
		public IHyperlinkItemDialog HyperlinkDialog;
		/// <summary>
		/// Represents the &quot;Image&quot; dialog used to create or modify images in the XML Editor.
		/// </summary>
		public IImageItemDialog ImageDialog;
		/// <summary>
		/// Represents the &quot;Flash Movie&quot; dialog used in the XML Editor.
		/// </summary>
		public IFlashMovieItemDialog FlashMovieDialog;
		/// <summary>
		/// Represents the &quot;TableRow&quot; dialog used in the XML Editor.
		/// </summary>
		public IRowItemDialog TableRowDialog;
		/// <summary>
		/// Represents the &quot;Table&quot; dialog used to create or modify a table in the XML Editor.
		/// </summary>
		public ITableItemDialog TableDialog;
		/// <summary>
		/// Represents the &quot;TableCell&quot; dialog used in the XML Editor.
		/// </summary>
		public ICellItemDialog TableCellDialog;
		/// <summary>
		/// Represents the &quot;Formatting&quot; dialog used in the XML Editor.
		/// </summary>
		public IFormattingDialog FormattingDialog;

		/// <summary>
		/// Represents the user-defined &quot;TableColumn&quot;Properties dialog used in the XML Editor.
		/// </summary>
		public IColumnItemDialog TableColumnDialog;

		/// <summary>
		/// Represents the user-defined &quot;Find/Replace&quot; dialog used in the XML Editor.
		/// </summary>
		public IFindReplaceDialog FindReplaceDialog;

		/// <summary>
		/// Internal, so hosts cannot create their own set. They assign fields on the instance the
		/// editor exposes.
		/// </summary>
		internal CustomDialogs()
		{
		}
	}
}
