/*
 * Edits the properties of an XHTML table element: row and column counts, width, spacing, padding,
 * border, summary and caption. ParseSourceNode loads these from the source node and the Table
 * wrapper around it, and remembers the starting row and column counts and the caption. Callers
 * then change the properties, and StateEqual compares two items. BuildXml writes the values back
 * as attributes and a caption child, and adds or removes rows and columns. GetNodeTemplate
 * supplies the markup of a new 2×2 table, and SetCustomSelection and RaiseItemPropertiesChanged
 * place the caret in the first cell.
 */
using System;
using System.Xml;
using System.Windows.Forms;

using C1.Win.XmlEditor;
using C1.Win.XmlEditor.Internal;

namespace C1.Win.XmlEditor.UICustomization
{
	public class XHTMLTableItem : XHTMLItemBase
	{
		internal XHTMLTableItem( C1XmlEditor editor )
			: base( editor )
		{
		}

		/// <summary>
		/// 	<para>
		/// 		Gets the initial number of columns in the table represented by this object.
		/// 	</para>
		/// </summary>
		public int ColumnCountInitial
		{
			get
			{
				// Only SetDefaults and ParseSourceNode set this, never a setter, so BuildXml can
				// compare ColumnCount against the count the table started with.
				return ColumnCountInitial_;
			}
		}

		/// <summary>
		/// 	<para>
		/// 		Gets the initial number of rows in the table represented by this object.
		/// 	</para>
		/// </summary>
		public int RowCountInitial
		{
			get
			{
				return RowCountInitial_;
			}
		}

		public int ColumnCount
		{
			get
			{
				return ColumnCount_;
			}
			set
			{
				ColumnCount_ = value;
			}
		}

		public int RowCount
		{
			get
			{
				return RowCount_;
			}
			set
			{
				RowCount_ = value;
			}
		}

		// Default: Percent
		public SizeType WidthType
		{
			get
			{
				return WidthType_;
			}
			set
			{
				WidthType_ = value;
			}
		}

		// Default: 100
		public int WidthValue
		{
			get
			{
				return WidthValue_;
			}
			set
			{
				WidthValue_ = value;
			}
		}

		// Default: true
		public bool UseWidth
		{
			get
			{
				return UseWidth_;
			}
			set
			{
				UseWidth_ = value;
			}
		}

		// Default: 1
		public int CellSpacing
		{
			get
			{
				return intCellSpacing;
			}
			set
			{
				intCellSpacing = value;
			}
		}

		// Default: 2
		public int CellPadding
		{
			get
			{
				return intCellPadding;
			}
			set
			{
				intCellPadding = value;
			}
		}

		// Default: 1
		public int Border
		{
			get
			{
				return intBorder;
			}
			set
			{
				intBorder = value;
			}
		}

		public string Caption
		{
			get
			{
				return strCaption;
			}
			set
			{
				strCaption = value;
			}
		}

		public string Summary
		{
			get
			{
				return strSummary;
			}
			set
			{
				strSummary = value;
			}
		}

		#region Protected

		protected override void SetDefaults()
		{
			// Border starts at 1 here, while ParseSourceNode uses 0 for a node that has no border
			// attribute.
			UseWidth_ = true;
			WidthType_ = SizeType.Percent;
			WidthValue_ = 100;
			RowCount_ = DefaultRowCount;
			ColumnCount_ = DefaultColumnCount;
			RowCountInitial_ = DefaultRowCount;
			ColumnCountInitial_ = DefaultColumnCount;
			intCellSpacing = DefaultCellSpacing;
			intCellPadding = DefaultCellPadding;
			intBorder = 1;

			base.SetDefaults();
		}

		protected override bool StateEqual( XHTMLItemBase item )
		{
			XHTMLTableItem xhtmlItem = item as XHTMLTableItem;
			if( Caption != xhtmlItem.Caption || Summary != xhtmlItem.Summary ||
				Border != xhtmlItem.Border ||
				CellPadding != xhtmlItem.CellPadding ||
				CellSpacing != xhtmlItem.CellSpacing ||
				RowCount != xhtmlItem.RowCount ||
				ColumnCount != xhtmlItem.ColumnCount ||
				UseWidth != xhtmlItem.UseWidth )
			{
				return false;
			}
			// Width type and value only count when width is in use, so two items with UseWidth off
			// are equal whatever widths they store.
			if( UseWidth )
				return WidthType == xhtmlItem.WidthType && WidthValue == xhtmlItem.WidthValue;
			else
				return true;
		}
		
		protected override void ParseSourceNode()
		{
			// The counts come from the live table. The initial copies let BuildXml add or delete
			// only the difference.
			ColumnCount = Table.ColumnCount;
			RowCount = Table.RowCount;
			RowCountInitial_ = RowCount;
			ColumnCountInitial_ = ColumnCount;
			XmlAttributeCollection attrs = _sourceNode.Attributes;
			// Fills UseWidth_, WidthType_ and WidthValue_ together from the single width
			// attribute.
			ReadSizeAttribute( attrs, "width", ref UseWidth_, ref WidthType_, ref WidthValue_ );
			intCellPadding = XmlNodeHelper.ReadIntAttribute( attrs, "cellpadding", DefaultCellPadding );
			intCellSpacing = XmlNodeHelper.ReadIntAttribute( attrs, "cellspacing", DefaultCellSpacing );
			// A missing border attribute reads as 0, the same value BuildXml passes as the flag
			// for leaving border out.
			intBorder = XmlNodeHelper.ReadIntAttribute( attrs, "border", 0 );
			strSummary = XmlNodeHelper.ReadStringAttribute( attrs, "summary", string.Empty );

			XmlNode captionNode = SelectSingleNode( NodePath.Caption );
			if( captionNode != null )
			{
				strCaption = captionNode.InnerText;
			}
			// Kept so RaiseItemPropertiesChanged can tell whether the caption length has changed.
			strCaptionBackup = strCaption;

			// Correction of invalid values
			CheckMinValue( ref WidthValue_, 0 );
			CheckMinValue( ref intCellPadding, 0 );
			CheckMinValue( ref intCellSpacing, 0 );
			CheckMinValue( ref intBorder, 0 );
		}

		/// <summary>
		/// Width is written as the value plus '%' for percent and as plain digits otherwise; 100
		/// percent gives '100%'. The last argument of each WriteAttribute call is true when width
		/// is unused or the value equals its default.
		/// </summary>
		protected override void BuildXml()
		{
			// Setting of attributes
			WriteAttribute( "width", string.Format( "{0:d}{1:s}", WidthValue_,
				WidthType_ == SizeType.Percent ? "%" : string.Empty ),
				!UseWidth_ );
			// The defaults are spacing 1, padding 2, border 0 and an empty summary.
			WriteAttribute( "cellspacing", intCellSpacing.ToString(), intCellSpacing == DefaultCellSpacing );
			WriteAttribute( "cellpadding", intCellPadding.ToString(), intCellPadding == DefaultCellPadding );
			WriteAttribute( "border", intBorder.ToString(), intBorder == 0 );
			WriteAttribute( "summary", strSummary, string.IsNullOrEmpty( strSummary ) );

			XmlNode captionNode = SelectSingleNode( NodePath.Caption );
			if( string.IsNullOrEmpty( strCaption ) == false )
			{
				if( captionNode == null )
				{
					captionNode = CreateElement( "caption" );
					captionNode.InnerText = strCaption;
					// A new caption goes first among the table's children, ahead of colgroup and
					// tbody.
					_sourceNode.PrependChild( captionNode );
				}
				else if( captionNode.InnerText != strCaption )
				{
					captionNode.InnerText = strCaption;
				}
			}
			else if( captionNode != null )
			{
				// A null or empty caption removes the existing caption element.
				_sourceNode.RemoveChild( captionNode );
			}

			// Example: a table that started with 2 columns and has ColumnCount set to 4 gets 2
			// columns added. With ColumnCount set to 1, the last column is deleted until the table
			// has 1.
			int colsToAdd = ColumnCount - ColumnCountInitial;
			if( colsToAdd > 0 )
			{
				Table.AddColumns( colsToAdd );
			}
			else if( colsToAdd < 0 )
			{
				// Compares with the table's live count on each pass, so deletion always stops at
				// ColumnCount.
				while( ColumnCount != Table.ColumnCount )
				{
					Table.DeleteColumn( Table.ColumnCount - 1 );
				}
			}
			
			// Rows follow the same rule: a positive difference appends rows, and a negative one
			// deletes the last row repeatedly.
			int rowsToAdd = RowCount - RowCountInitial;
			if( rowsToAdd > 0 )
			{
				Table.AddRows( rowsToAdd );
			}
			else if( rowsToAdd < 0 )
			{
				while( RowCount != Table.RowCount )
				{
					Table.DeleteRow( Table.RowCount - 1 );
				}
			}
			
		}

		protected override XmlNode GetNodeTemplate()
		{
			XmlDocument doc = _editor.Document;
			// New elements take the document element's namespace so they match the surrounding
			// XHTML; it is null when the document has no root.
			string ns = doc.DocumentElement == null ? null : doc.DocumentElement.NamespaceURI;

			XmlNode table = doc.CreateElement( "table", ns );

			XmlNode colgroup = table.AppendChild( doc.CreateElement( "colgroup", ns ) );
			// The colgroup always gets two col elements, written out here rather than driven by
			// DefaultColumnCount.
			colgroup.AppendChild( doc.CreateElement( "col", ns ) );
			colgroup.AppendChild( doc.CreateElement( "col", ns ) );

			XmlNode tbody = table.AppendChild( doc.CreateElement( "tbody", ns ) );
			for( int i = 0; i < DefaultRowCount; i++ )
			{
				XmlNode tr = tbody.AppendChild( doc.CreateElement( "tr", ns ) );
				for( int j = 0; j < DefaultColumnCount; j++ )
				{
					XmlNode td = doc.CreateElement( "td", ns );
					XmlNode p = doc.CreateElement( "p", ns );
                    // Each cell holds a paragraph with one non-breaking space (code point 160), so
                    // no cell is empty.
                    p.AppendChild( doc.CreateTextNode( char.ConvertFromUtf32(160) ) );
					td.AppendChild( p );
					tr.AppendChild( td );
				}
			}

			return table;
		}

		protected override void SetCustomSelection( C1TextRange range )
		{
			if( range != null )
			{
				try
				{
					XmlNode node = range.Node;
					// Only when the range sits on the table element itself does the caret move to
					// a collapsed position in cell [0, 0]. Any exception is swallowed.
					if( string.Compare( node.Name, "table", true ) == 0 )
					{
						Table table = new Table(node);
						range.MoveTo( table[0, 0].Node );
						range.End.MoveTo( range.Start );
						range.Select();
					}
				}
				catch { }
			}
		}

		protected override void RaiseItemPropertiesChanged()
		{
			int captLength = ( strCaption ?? string.Empty ).Length;
			int captLengthBackup = ( strCaptionBackup ?? string.Empty ).Length;

			// When the caption length has changed, the caret moves to the start of the first cell
			// before the base notification runs.
			if( captLength != captLengthBackup )
			{
				try
				{
					Range range = new Range( _editor );
					range.MoveToNode( Table[0, 0].Node );
					range.Collapse( true );
					range.Select();
				}
				catch { }
			}
			base.RaiseItemPropertiesChanged();
		}

		#endregion

		#region Internals

		private Table Table
		{
			get
			{
				// Created once from _sourceNode on first use and reused by later calls.
				if( table == null )
				{
					table = new Table( _sourceNode );
				}
				return table;
			}
		}

		#endregion

		#region Fields

		private const int DefaultRowCount = 2, DefaultColumnCount = 2;

		/// <summary>
		/// Shared by SetDefaults, ParseSourceNode and BuildXml as the spacing and padding defaults.
		/// </summary>
		private static int DefaultCellSpacing = 1, DefaultCellPadding = 2;

		private int ColumnCountInitial_;
		private int RowCountInitial_;

		private int ColumnCount_;
		private int RowCount_;

		private SizeType WidthType_ = SizeType.Percent;
		private int WidthValue_;

		private bool UseWidth_;

		private int intCellSpacing;
		private int intCellPadding;
		private int intBorder;

		private string strCaption = string.Empty;
		private string strSummary = string.Empty;

		private Table table = null;
		private string strCaptionBackup = string.Empty;

		#endregion

		#region Nested Types

		private static class NodePath
		{
			/// <summary>
			/// Selects a caption element among the table node's direct children.
			/// </summary>
			public const string Caption = "child::xhtml:caption";
		}

		#endregion
	}
}
