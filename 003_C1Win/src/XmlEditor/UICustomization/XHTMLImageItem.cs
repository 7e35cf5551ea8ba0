using System;
using System.Drawing;
using System.Xml;
using Intrnl = C1.Win.XmlEditor.Internal;
using C1.Win.XmlEditor.Internal;

namespace C1.Win.XmlEditor.UICustomization
{
	/// <summary>
	///     This class contains information about xhtml image item and provides methods to change it.
	/// </summary>
	public class XHTMLImageItem : XHTMLItemBase
	{
		#region Constructor

		internal XHTMLImageItem( C1XmlEditor editor ) : base( editor )
		{
		}

		#endregion

		#region Properties

		/// <summary>
		///     Gets or sets the width type value of the current xhtml image.
		/// </summary>
		public SizeType WidthType
		{
			get
			{
				return width_Type;
			}
			set
			{
				width_Type = value;
			}
		}

		/// <summary>
		///     Gets or sets the height type value of the current xhtml image.
		/// </summary>
		public SizeType HeightType
		{
			get
			{
				return height_Type;
			}
			set
			{
				height_Type = value;
			}
		}

		/// <summary>
		///     Gets or sets the width value of the current xhtml image.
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
		///     Gets or sets the height value of the current xhtml image.
		/// </summary>
		public int HeightValue
		{
			get
			{
				return height;
			}
			set
			{
				height = value;
			}
		}

		/// <summary>
		///     Gets or sets whether to use width property for the current xhtml image.
		/// </summary>
		public bool UseWidth
		{
			get
			{
				return hasWidth;
			}
			set
			{
				hasWidth = value;
			}
		}

		/// <summary>
		///     Gets or sets whether to use height property for the current xhtml image.
		/// </summary>
		public bool UseHeight
		{
			get
			{
				return hasHeight;
			}
			set
			{
				hasHeight = value;
			}
		}

		/// <summary>
		///     Gets or sets the path to the image for the current xhtml image.
		/// </summary>
		public string Source
		{
			get
			{
				return imageSource;
			}
			set
			{
				imageSource = value;
			}
		}

		/// <summary>
		///     Gets or sets the alternative text for the current xhtml image.
		/// </summary>
		public string Alternate
		{
			get
			{
				return alt;
			}
			set
			{
				alt = value;
			}
		}

		#endregion

		#region XHTMLItemBase Members

		/// <summary>
		///     Method checks, whether the current and the specified image item have equal state.
		/// </summary>
		/// <param name="item">The specified <see cref="XHTMLItemBase">item</see> which has to be compared with this instance.</param>
		/// <returns>"True" if the current item is equal to item argument; otherwise, "false".</returns>
		protected override bool StateEqual( XHTMLItemBase item )
		{
			XHTMLImageItem xhtmlItem = item as XHTMLImageItem;
			// Size types and values count only when the matching Use flag is set.
			return Alternate == xhtmlItem.Alternate && Source == xhtmlItem.Source && UseWidth == xhtmlItem.UseWidth &&
				( UseWidth == false || ( UseWidth == true && WidthType == xhtmlItem.WidthType && WidthValue == xhtmlItem.WidthValue ) ) &&
				UseHeight == xhtmlItem.UseHeight && ( UseHeight == false || ( UseHeight == true && HeightType == xhtmlItem.HeightType && HeightValue == xhtmlItem.HeightValue ) );
		}

		/// <summary>
		///     Method parses the source node and gets all needed properties for image item.
		/// </summary>
		protected override void ParseSourceNode()
		{
			XmlAttributeCollection attrColl = _sourceNode.Attributes;

			ReadSizeAttribute( attrColl, "width", ref hasWidth, ref width_Type, ref width );
			ReadSizeAttribute( attrColl, "height", ref hasHeight, ref height_Type, ref height );
		
			imageSource = XmlNodeHelper.ReadStringAttribute( attrColl, "src", String.Empty );
			alt = XmlNodeHelper.ReadStringAttribute( attrColl, "alt", String.Empty );

			// hasSize makes default sizing run at most once per item, so re-parsing keeps earlier
			// values.
			if ( !hasSize )
			{
				// Fills only the missing dimension from the image file; a given width or height is
				// kept.
				if ( !hasWidth || !hasHeight )
				{
					hasSize = true;
					SetDefaultImageSize();
				}
			}

			CheckMinValue( ref width, 0 );
			CheckMinValue( ref height, 0 );
		}

		/// <summary>
		///     Method makes xml for the current instance of image item.
		/// </summary>
		protected override void BuildXml()
		{
			WriteAttribute( "width", String.Format( "{0:d}{1:s}", width, ( width_Type == SizeType.Percent ? "%" : "" ) ), !hasWidth );
			WriteAttribute( "height", String.Format( "{0:d}{1:s}", height, ( height_Type == SizeType.Percent ? "%" : "" ) ), !hasHeight );

			// A local path is written when one can be derived; otherwise the source is written as
			// entered.
			string localPath = TryGetLocalPath( imageSource );
			WriteAttribute( "src", localPath ?? imageSource, false );
			WriteAttribute( "alt", alt, false );
		}

		protected override void SetCustomSelection( C1TextRange range )
		{
			if ( range != null )
			{
				try
				{
					range.MoveTo( _sourceNode );
					// Collapses the range to the element's end so the caret lands after the image
					// rather than selecting it.
					range.Start.MoveTo( range.End );
					range.Select();
				}
				catch
				{ }
			}
		}

		protected override XmlNode GetNodeTemplate()
		{
			XmlDocument doc = _editor.Document;
			string documentNamespace = ( doc.DocumentElement == null ) ? null : doc.DocumentElement.NamespaceURI;
			return doc.CreateElement( "img", documentNamespace );
		}

		private void SetDefaultImageSize()
		{               
			// Relative image paths are resolved against the document's folder by temporarily
			// switching the process working directory; the finally block restores it.
			string currDir = System.IO.Directory.GetCurrentDirectory();
			if ( DocumentName != null )
				System.IO.Directory.SetCurrentDirectory( System.IO.Path.GetDirectoryName( DocumentName ) );

			try
			{
				string source = Intrnl.IO.GetLocalPath( imageSource );
				if ( System.IO.File.Exists( source ) )
				{
					try
					{
						// A file that cannot be loaded as an image is ignored, leaving width and
						// height unchanged.
						using ( Image img = Image.FromFile( source ) )
						{
							if ( !hasWidth )
							{
								width = img.Width;
								width_Type = SizeType.Pixel;
							}
							if ( !hasHeight )
							{
								height = img.Height;
								height_Type = SizeType.Pixel;
							}
						}
					}
					catch
					{ }
				}
			}
			finally
			{
				// Restored only when it was changed, matching the condition above.
				if ( DocumentName != null )
                    System.IO.Directory.SetCurrentDirectory( currDir );
			}
		}

		#endregion XHTMLItemBase Members

		#region Fields

		int width;
		int height;
		SizeType width_Type;
		SizeType height_Type;
		bool hasWidth;
		bool hasHeight;
		string imageSource = string.Empty;
		string alt = string.Empty;
		bool hasSize;

		#endregion

	}
}
