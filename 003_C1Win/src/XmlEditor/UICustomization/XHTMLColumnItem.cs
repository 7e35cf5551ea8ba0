using System;
using C1.Win.XmlEditor.Internal;

namespace C1.Win.XmlEditor.UICustomization
{
	/// <summary>
	///     This class contains information about xhtml table column item and provides methods to change it.
	/// </summary>
	public class XHTMLColumnItem : XHTMLItemBase
	{
		#region Constructor

		internal XHTMLColumnItem( C1XmlEditor editor ) : base( editor )
		{
		}

		#endregion

		#region Properties

		/// <summary>
		///     Gets or sets the vertical alignment of the current xhtml column.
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
		///     Gets or sets the horizontal alignment of the current xhtml column.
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
		///     Gets or sets the span of the current xhtml column.
		/// </summary>
		public int Span
		{
			get
			{
				return span;
			}
			set
			{
				span = value;
			}
		}

		/// <summary>
		///     Gets or sets the height/width type of the current xhtml column.
		/// </summary>
		public SizeType WidthType
		{
			get
			{
				return widthType;
			}
			set
			{
				widthType = value;
			}
		}

		/// <summary>
		///     Gets or sets the height/width value of the current xhtml column.
		/// </summary>
		public int WidthValue
		{
			get
			{
				return width;
			}
			set
			{
				width = value;
			}
		}

		/// <summary>
		///     Gets or sets whether to use width property for the current xhtml column.
		/// </summary>
		public bool UseWidth
		{
			get
			{
				return useWidth;
			}
			set
			{
				useWidth = value;
			}
		}

		private Table Table
		{
			get
			{
				if ( cT == null )
					cT = new Table( _sourceNode );
				return cT;
			}
		}

		#endregion

		#region XHTMLItemBase Members

		/// <summary>
		///     Method checks, whether the current and the specified column item have equal state.
		/// </summary>
		/// <param name="item">The specified <see cref="XHTMLItemBase">item</see> which has to be compared with this instance.</param>
		/// <returns>"True" if the current item is equal to item argument; otherwise, "false".</returns>
		protected override bool StateEqual( XHTMLItemBase item )
		{
			XHTMLColumnItem xhtmlItem = item as XHTMLColumnItem;
			// Width type and value are compared only when width is used, so differing unused
			// widths do not count as a change.
			return HorizontalAlignment == xhtmlItem.HorizontalAlignment && VerticalAlignment == xhtmlItem.VerticalAlignment && Span == xhtmlItem.Span &&
				UseWidth == xhtmlItem.UseWidth && ( UseWidth == false || ( UseWidth == true && WidthType == xhtmlItem.WidthType && WidthValue == xhtmlItem.WidthValue ) );
		}

		/// <summary>
		///     Method parses the source node and gets all needed properties for column item.
		/// </summary>
		protected override void ParseSourceNode()
		{
			// A cell node is redirected to the col element of its column, so the dialog can open
			// from a cell.
			if ( XmlNodeHelper.IsTableCellTag( _sourceNode ) )
			{
				columnIndex = Table.GetCellColumnIndex( _sourceNode );
				_sourceNode = Table.Column( columnIndex ).Node;
			}

			// Throws when no col element exists for the column, so a table without col elements
			// cannot be edited this way.
			if ( _sourceNode == null || !_sourceNode.Name.Equals( "col" ) )
				throw new Exception();

			TableColumn column = Table.Column( columnIndex );
			if ( column != null )
			{
				horAlign = column.HAlignment;
				vertAlign = column.VAlignment;
				span = column.Span;
			}
			ReadSizeAttribute( _sourceNode.Attributes, "width", ref useWidth, ref widthType, ref width );
			// Keeps the width from falling below 0.
			CheckMinValue( ref width, 0 );
		}

		/// <summary>
		///     Method makes xml for the current instance of column item.
		/// </summary>
		protected override void BuildXml()
		{
			TableColumn column = Table.Column( columnIndex );
			if ( column != null )
			{
				// The span is compared before assignment, and the table is rebuilt only when it
				// changed.
				bool needRecalculateTable = ( span != column.Span );
				column.HAlignment = horAlign;
				column.VAlignment = vertAlign;
				column.Span = span;

				if ( needRecalculateTable )
					Table.RecalculateTable( true );
			}

			// Writes e.g. "50%" for Percent or "120" otherwise; when width is not used the
			// attribute is removed instead.
			WriteAttribute( "width", String.Format( "{0:d}{1:s}", width, ( widthType == SizeType.Percent ? "%" : "" ) ), !useWidth );
		}

		#endregion XHTMLItemBase Members

		#region Fields

		int span = 1;
		SizeType widthType;
		int width;
		bool useWidth;
		int columnIndex = -1;
		VerticalAlignment vertAlign;
		HorizontalAlignment horAlign;
		Table cT;

		#endregion

	}
}
