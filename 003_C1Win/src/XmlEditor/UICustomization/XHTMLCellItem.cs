using System;
using System.Windows.Forms;
using System.Xml;
using C1.Win.XmlEditor.Internal;

namespace C1.Win.XmlEditor.UICustomization
{
	/// <summary>
	///     This class contains information about xhtml table cell item and provides methods to change it.
	/// </summary>
	public class XHTMLCellItem : XHTMLItemBase
	{
		#region Constructor

		internal XHTMLCellItem( C1XmlEditor editor ) : base( editor )
		{
		}

		#endregion

		#region XHTMLItemBase Members

		/// <summary>
		///     Method checks, whether the current and the specified cell item have equal state.
		/// </summary>
		/// <param name="item">The specified <see cref="XHTMLItemBase">item</see> which has to be compared with this instance.</param>
		/// <returns>"True" if the current item is equal to item argument; otherwise, "false".</returns>
		protected override bool StateEqual( XHTMLItemBase item )
		{
			XHTMLCellItem xhtmlCellItem = item as XHTMLCellItem;
			return RowSpan == xhtmlCellItem.RowSpan && ColSpan == xhtmlCellItem.ColSpan &&
				IsHeader == xhtmlCellItem.IsHeader && VerticalAlignment == xhtmlCellItem.VerticalAlignment &&
				HorizontalAlignment == xhtmlCellItem.HorizontalAlignment;
		}

		/// <summary>
		///     Method parses the source node and gets all needed properties for cell item.
		/// </summary>
		protected override void ParseSourceNode()
		{
			// The header flag comes only from the element name, so "th" means header and anything
			// else does not.
			isHeaderCell = _sourceNode.Name.Equals( "th" );

			// Alignment and spans come from the table model; if the node is not found there, the
			// field defaults stay (spans of 1).
			TableCell tableCell = Table.GetCell( _sourceNode );
			if ( tableCell != null )
			{
				horAlign = tableCell.HAlignment;
				vertAlign = tableCell.VAlignment;
				colSpan = tableCell.ColSpan;
				rowSpan = tableCell.RowSpan;
			}
		}	

		/// <summary>
		///     Method makes xml for the current instance of cell item.
		/// </summary>
		protected override void BuildXml()
		{
			TableCell tableCell = Table.GetCell( _sourceNode );
			bool needRecalculateTable = false;
			if ( tableCell != null )
			{
				// Compared before the new values are assigned; afterwards the difference could no
				// longer be seen.
				needRecalculateTable = ( tableCell.ColSpan != colSpan || tableCell.RowSpan != rowSpan );

				tableCell.HAlignment = horAlign;
				tableCell.VAlignment = vertAlign;
				tableCell.ColSpan = colSpan;
				tableCell.RowSpan = rowSpan;
			}

			bool curHeaderCell = _sourceNode.Name.Equals( "th" );
			if ( isHeaderCell != curHeaderCell )
			{
				// Switching between th and td needs a new element, since an XML element name
				// cannot be changed; content and cloned attributes are moved across.
				XmlNode newCell = CreateElement( isHeaderCell ? "th" : "td" );
				XmlNodeHelper.SetNodeContent( _sourceNode, newCell, false );
				for ( int i = 0; i < _sourceNode.Attributes.Count; i++ )
					newCell.Attributes.Append( (XmlAttribute)_sourceNode.Attributes[ i ].Clone() );

				_sourceNode.ParentNode.ReplaceChild( newCell, _sourceNode );
				// _sourceNode now points at the replacement, so later writes reach the element in
				// the document.
				_sourceNode = newCell;
			}

			// The table layout is rebuilt only when spans or the cell kind changed.
			if ( needRecalculateTable || isHeaderCell != curHeaderCell )
				Table.RecalculateTable( true );
		}

		#endregion XHTMLItemBase Members

		#region Properties

		/// <summary>
		///     Gets or sets the vertical alignment of the current xhtml cell.
		/// </summary>
		public VerticalAlignment VerticalAlignment
		{
			get
			{
				return vertAlign;
			}
			set
			{
				vertAlign = value;
			}
		}

		/// <summary>
		///     Gets or sets the horizontal alignment of the current xhtml cell.
		/// </summary>
		public HorizontalAlignment HorizontalAlignment
		{
			get
			{
				return horAlign;
			}
			set
			{
				horAlign = value;
			}
		}

		/// <summary>
		///     Gets or sets a value indicating how many rows this cell spans.
		/// </summary>
		public int RowSpan
		{
			get
			{
				return rowSpan;
			}
			set
			{
				rowSpan = value;
			}
		}

		/// <summary>
		///     Gets or sets a value indicating how many columns this cell spans.
		/// </summary>
		public int ColSpan
		{
			get
			{
				return colSpan;
			}
			set
			{
				colSpan = value;
			}
		}

		/// <summary>
		///     Gets or sets a value indicating whether this cell is the header cell of the current xhtml table.
		/// </summary>
		public bool IsHeader
		{
			get
			{
				return isHeaderCell;
			}
			set
			{
				isHeaderCell = value;
			}
		}

		private Table Table
		{
			get
			{
				// The table model is created once from the first source node and cached for the
				// item's lifetime.
				if ( cT == null )
					cT = new Table( _sourceNode );
				return cT;
			}
		}

		#endregion Properties

		#region Fields

		int rowSpan = 1;
		int colSpan = 1;
		VerticalAlignment vertAlign;
		HorizontalAlignment horAlign;
		bool isHeaderCell = false;
		Table cT;

		#endregion

	}
}
