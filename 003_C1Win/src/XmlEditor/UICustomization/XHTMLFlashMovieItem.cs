using System;
using System.Xml;
using Intrnl = C1.Win.XmlEditor.Internal;
using C1.Win.XmlEditor.Internal;

namespace C1.Win.XmlEditor.UICustomization
{
	/// <summary>
	///     This class contains information about xhtml flash movie item and provides methods to change it.
	/// </summary>
	public class XHTMLFlashMovieItem : XHTMLItemBase
	{
		#region Constructor

		internal XHTMLFlashMovieItem( C1XmlEditor editor ) : base( editor )
		{
		}

		#endregion

		#region XHTMLItemBase Members

		/// <summary>
		///     Method checks, whether the current and the specified flash movie item have equal state.
		/// </summary>
		/// <param name="item">The specified <see cref="XHTMLItemBase">item</see> which has to be compared with this instance.</param>
		/// <returns>"True" if the current item is equal to item argument; otherwise, "false".</returns>
		protected override bool StateEqual( XHTMLItemBase item )
		{
			XHTMLFlashMovieItem xhtmlItem = item as XHTMLFlashMovieItem;
			// Title is compared ordinally and case-sensitively; Data uses plain string equality.
			return Data == xhtmlItem.Data && Autoplay == xhtmlItem.Autoplay &&
				Loop == xhtmlItem.Loop && string.Equals( Title, xhtmlItem.Title, StringComparison.Ordinal ) &&
				UseWidth == xhtmlItem.UseWidth && ( UseWidth == false || ( UseWidth == true && WidthType == xhtmlItem.WidthType && WidthValue == xhtmlItem.WidthValue ) ) &&
				UseHeight == xhtmlItem.UseHeight && ( UseHeight == false || ( UseHeight == true && HeightType == xhtmlItem.HeightType && HeightValue == xhtmlItem.HeightValue ) );
		}

		/// <summary>
		///     Method parses the source node and gets all needed properties for flash movie item.
		/// </summary>
		protected override void ParseSourceNode()
		{
			// A paragraph wrapping the movie is swapped for its object child; if there is none
			// _sourceNode becomes null.
			if ( _sourceNode.Name.Equals( HTMLTag.P ) )
				_sourceNode = SelectSingleNode( "child::xhtml:" + HTMLTag.Object );

			XmlAttributeCollection attrColl = _sourceNode.Attributes;

			ReadSizeAttribute( attrColl, "width", ref hasWidth, ref width_Type, ref width );
			ReadSizeAttribute( attrColl, "height", ref hasHeight, ref height_Type, ref height );
			title = XmlNodeHelper.ReadStringAttribute( attrColl, "title", String.Empty );
			
			XmlNode node = null;

			// Parameter names are matched case-insensitively through the XPath translate call, so
			// "Movie" and "MOVIE" are both found.
			node = SelectSingleNode( string.Format( NodePath.NamedParamValue, "movie" ) );
			if ( node != null )
				data = node.Value;

			node = SelectSingleNode( string.Format( NodePath.NamedParamValue, "play" ) );
			if ( node != null )
				autoplay = node.Value.ToLower().Equals( "true" ) || node.Value.Equals( "-1" );

			node = SelectSingleNode( string.Format( NodePath.NamedParamValue, "loop" ) );
			if ( node != null )
				loop = node.Value.ToLower().Equals( "true" ) || node.Value.Equals( "-1" );

			CheckMinValue( ref width, 0 );
			CheckMinValue( ref height, 0 );
		}

		/// <summary>
		///     Method makes xml for the current instance of flash movie item.
		/// </summary>
		protected override void BuildXml()
		{
			// The classid and codebase are rewritten on every save, replacing whatever the object
			// had.
			WriteAttribute( "classid", objectClassID, false );
			WriteAttribute( "codebase", objectCodeBase, false );
			WriteAttribute( "width", String.Format( "{0:d}{1:s}", width, ( width_Type == SizeType.Percent ? "%" : "" ) ), !hasWidth );
			WriteAttribute( "height", String.Format( "{0:d}{1:s}", height, ( height_Type == SizeType.Percent ? "%" : "" ) ), !hasHeight );
			// An empty title removes the attribute rather than writing an empty one.
			WriteAttribute( "title", Title, string.IsNullOrEmpty( Title ) );

			XmlNode node = GetOrSetParamNode( "movie" );
			string localPath = TryGetLocalPath( Data );
			// Param values are always written as lower-case "true"/"false", one of the forms
			// ParseSourceNode accepts.
			SetAttribute( node, "value", localPath ?? Data );

			node = GetOrSetParamNode( "play" );
			SetAttribute( node, "value", Autoplay ? "true" : "false" );

			node = GetOrSetParamNode( "loop" );
			SetAttribute( node, "value", Loop ? "true" : "false" );
		}

		protected override XmlNode GetNodeTemplate()
		{
			XmlDocument doc = _editor.Document;
			string documentNamespace = ( doc.DocumentElement == null ) ? null : doc.DocumentElement.NamespaceURI;
			return doc.CreateElement( HTMLTag.Object, documentNamespace );
		}

		protected override void SetCustomSelection( C1TextRange range )
		{
			if ( range != null )
			{
				try
				{
					range.MoveTo( _sourceNode );
					range.Start.MoveTo( range.End );
					range.Select();
				}
				catch
				{ }
			}
		}

		private void SetAttribute( XmlNode node, string name, string val, bool remove )
		{
			// On removal, the attribute goes from the object element itself, not from node.
			if ( remove )
			{
				_sourceNode.Attributes.RemoveNamedItem( name );
				return;
			}
			SetAttribute( node, name, val );
		}

		private void SetAttribute( XmlNode node, string name, string val )
		{
			// Setting a named item replaces any attribute of the same name, so repeated saves do
			// not duplicate it.
			XmlAttribute attr = node.OwnerDocument.CreateAttribute( name );
			attr.Value = val;
			node.Attributes.SetNamedItem( attr );
		}

		private XmlNode GetOrSetParamNode( string name )
		{
			// Reuses an existing param of this name (any case) so saving twice does not add
			// duplicates.
			XmlNode node = SelectSingleNode( string.Format( NodePath.NamedParam, name ) );
			if ( node == null )
			{
				node = CreateElement( HTMLTag.Param );
				SetAttribute( node, "name", name );
				_sourceNode.AppendChild( node );
			}
			return node;
		}

		private XmlNode GetOrSetEmbedNode()
		{
			XmlNode node = SelectSingleNode( NodePath.Embed );
			if ( node == null )
			{
				node = CreateElement( HTMLTag.Embed );
				_sourceNode.AppendChild( node );
			}
			return node;
		}

		#endregion XHTMLItemBase Members

		#region Properties

		/// <summary>
		///     Gets or sets the width type value of the current xhtml flash movie.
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
		///     Gets or sets the height type value of the current xhtml flash movie.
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
		///     Gets or sets the width value of the current xhtml flash movie.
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
		///     Gets or sets the height value of the current xhtml flash movie.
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
		///     Gets or sets whether to use width property for the current xhtml flash movie.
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
		///     Gets or sets whether to use height property for the current xhtml flash movie.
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
		///     Gets or sets the data of the current xhtml flash movie.
		/// </summary>
		public string Data
		{
			get
			{
				return data;
			}
			set
			{
				data = value;
			}
		}

		/// <summary>
		///     Gets or sets whether autoplay feature is ON for the current xhtml flash movie.
		/// </summary>
		public bool Autoplay
		{
			get
			{
				return autoplay;
			}
			set
			{
				autoplay = value;
			}
		}

		/// <summary>
		///     Gets or sets whether loop option is enabled for the current xhtml flash movie.
		/// </summary>
		public bool Loop
		{
			get
			{
				return loop;
			}
			set
			{
				loop = value;
			}
		}

		/// <summary>
		///     Gets or sets the title of the current xhtml flash movie.
		/// </summary>
		public string Title
		{
			get
			{
				return title;
			}
			set
			{
				title = value;
			}
		}

		#endregion

		#region Fields

		private const string objectMimeType = "application/x-shockwave-flash";
		private const string objectClassID = "clsid:D27CDB6E-AE6D-11CF-96B8-444553540000";
		private const string objectPageURL = "http://www.adobe.com/shockwave/download/index.cgi?P1_Prod_Version=ShockwaveFlash";
		private const string objectCodeBase = "http://fpdownload.adobe.com/pub/shockwave/cabs/flash/swflash.cab#version=9,0,0,0";

		int width;
		int height;
		SizeType width_Type;
		SizeType height_Type;
		bool hasWidth;
		bool hasHeight;

		string data = string.Empty;
		/// <summary>
		/// Autoplay defaults to on when the object has no play parameter.
		/// </summary>
		bool autoplay = true;
		bool loop;
		string title = string.Empty;

		private static class HTMLTag
		{
			public const string P = "p";
			public const string Object = "object";
			public const string Param = "param";
			public const string Embed = "embed";
		}

		private static class NodePath
		{
			/// <summary>
			/// The {0} argument must be lower case, since only the attribute side of the comparison
			/// is lower-cased.
			/// </summary>
			public const string NamedParam = "child::xhtml:param[translate(attribute::name, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz')='{0}']";
			public const string NamedParamValue = "child::xhtml:param[translate(attribute::name, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz')='{0}']/@value";
			public const string Embed = "child::xhtml:embed";
		}

		#endregion
	}
}
