using System.Windows.Forms;
using System.Xml;
using C1.Win.XmlEditor.Internal;

namespace C1.Win.XmlEditor.UICustomization
{
	/// <summary>
	///     This class contains information about xhtml table row item and provides methods to change it.
	/// </summary>
	public class XHTMLRowItem : XHTMLItemBase
	{
		#region Constructor

		internal XHTMLRowItem( C1XmlEditor editor ) : base( editor )
		{
		}

		#endregion

		#region XHTMLItemBase Members

		/// <summary>
		///     Method parses the source node and gets all needed properties for row item.
		/// </summary>
		protected override void ParseSourceNode()
		{
			XmlAttributeCollection attrColl = _sourceNode.Attributes;
			ReadHorAlignAttribute( attrColl, ref horAlign );
			ReadVertAlignAttribute( attrColl, ref vertAlign );
		}

		/// <summary>
		///     Method makes xml for the current instance of row item.
		/// </summary>
		protected override void BuildXml()
		{
			// Default alignment removes the attribute instead of writing a value, so the row
			// inherits alignment from its context.
			WriteAttribute( "align", GetStringValue( horAlign ), horAlign == HorizontalAlignment.Default );
			WriteAttribute( "valign", GetStringValue( vertAlign ), vertAlign == VerticalAlignment.Default );
		}

		/// <summary>
		///     Method checks, whether the current and the specified row item have equal state.
		/// </summary>
		/// <param name="item">The specified <see cref="XHTMLItemBase">item</see> which has to be compared with this instance.</param>
		/// <returns>"True" if the current item is equal to item argument; otherwise, "false".</returns>
		protected override bool StateEqual( XHTMLItemBase item )
		{
			XHTMLRowItem xhtmlItem = item as XHTMLRowItem;
			// Only the two alignments count towards a row's state; other attributes of the row are
			// neither read nor written.
			return HorizontalAlignment == xhtmlItem.HorizontalAlignment && VerticalAlignment == xhtmlItem.VerticalAlignment;
		}

		#endregion XHTMLItemBase Members

		#region Properties

		/// <summary>
		///     Gets or sets the vertical alignment of the current xhtml row.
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
		///     Gets or sets the horizontal alignment of the current xhtml row.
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

		#endregion Properties	

		#region Fields

		VerticalAlignment vertAlign;
		HorizontalAlignment horAlign;

		#endregion
	}
}
