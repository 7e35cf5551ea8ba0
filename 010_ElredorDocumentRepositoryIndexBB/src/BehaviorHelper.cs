/*
 * Reads the repository behavior XML and answers lookups about it: which indexes exist, whether an
 * index is single- or multi-valued, which XPath locates a document's ID, indexes and images, and
 * which searchable indexes have a given value type. The element given to the constructor is kept
 * by reference and queried on every call, so each lookup sees later changes to it. Index fields
 * are named by the composite key "Index$Field", which GetFieldIndexName builds and the name-based
 * lookups split apart again.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Elredor.DocumentRepository.Interfaces;
using System.Xml.Schema;
using System.Drawing;
using System.Xml.XPath;

namespace Elredor.DocumentRepository.IndexBBDDImplements
{
  internal class BehaviorHelper
  {
    private XElement behavior;

    internal BehaviorHelper( XElement behavior )
    {
      this.behavior = behavior;
    }

    /// <summary>
    /// Parses the element's type attribute case-insensitively, so "number" and "NUMBER" give the
    /// same member. A missing attribute throws NullReferenceException, and a name with no matching
    /// member is rethrown as NotImplementedException.
    /// </summary>
    internal Common.ValueType GetIndexValueType( XElement index )
    {
      Common.ValueType result = Common.ValueType.Unknown;

      String value_type_str = index.Attribute( "type" ).Value;
      try
      {
        result = (Common.ValueType)Enum.Parse( typeof( Common.ValueType ), value_type_str, true );
      }
      catch
      {
        throw new NotImplementedException( String.Format( "Type {0} is not a valid value type", value_type_str ) );
      }

      return result;
    }

    internal enum IndexType { SingleValueIndex, MultiValueIndex }
    internal IndexType GetIndexType( XElement index )
    {
      XAttribute index_type_attribute = index.Attribute( "type" );

      // Only an exact, case-sensitive match with Common.INDEX_TYPE_SINGLE_VALUE is single-valued;
      // any other value of the type attribute makes the index multi-valued.
      IndexType result = index_type_attribute.Value == Common.INDEX_TYPE_SINGLE_VALUE ? IndexType.SingleValueIndex : IndexType.MultiValueIndex;

      return result;
    }

    internal String GetIndexRoleName( XElement index )
    {
      IndexType index_type = GetIndexType( index );
      // All single-valued indexes share the role Common.GENERAL_INDEX, so their fields end up in
      // one row; a multi-valued index gets a role named after its own element.
      String index_role_name = index_type == IndexType.SingleValueIndex ? Common.GENERAL_INDEX : index.Name.LocalName;

      return index_role_name;
    }

    internal String GetFieldIndexName( XElement field )
    {
      String index_name = field.Parent.Name.LocalName;
      // Example: a field element Name inside the index element Client gives "Client$Name".
      String field_index_name = String.Format( "{0}${1}", index_name, field.Name.LocalName );
      return field_index_name;
    }

    internal XElement GetIndexByName( String name )
    {
      XElement indexes = GetIndexes();
      return indexes.Element( name );
    }

    internal XElement GetIndexByFieldName( String index_field_name )
    {
      // Only the part before the first '$' is used, so "Client$Name" returns the Client index
      // element.
      String[] parts = index_field_name.Split( '$' );
      XElement indexes = GetIndexes();
      return indexes.Element( parts[0] );
    }

    internal XElement GetIndexFieldByName( String index_name, String field_name )
    {
      XElement indexes = GetIndexes();
      // Element returns null for an unknown index name, and the second lookup then throws
      // NullReferenceException.
      return indexes.Element( index_name ).Element( field_name );
    }

    internal XElement GetIndexFieldByName( String index_field_name )
    {
      // A name with no '$' leaves parts with one entry, so parts[1] throws
      // IndexOutOfRangeException.
      String[] parts = index_field_name.Split( '$' );
      XElement indexes = GetIndexes();
      return indexes.Element( parts[0] ).Element( parts[1] );
    }

    // Devuelve la seccion indexes
    internal XElement GetIndexes()
    {
      return behavior.Element( "Indexes" );
    }

    internal String GetXPathForField( String document_type, String field_name )
    {
      XElement document_indexes_behavior = GetDocumentIndexesBehavior( document_type );
      return document_indexes_behavior.Element( "ID" ).Attribute( "xpath" ).Value;
    }

    internal XElement GetDocumentIndexesBehavior( String document_type )
    {
      String indexes_xpath = String.Format( "Documents/{0}/Indexes", document_type );
      // The path is relative to the behavior root; for example, document type Invoice selects
      // Documents/Invoice/Indexes. The result is null when that type has no entry.
      XElement document_behavior = behavior.XPathSelectElement( indexes_xpath );

      return document_behavior;
    }

    internal IEnumerable<XElement> GetIndexesByType( Common.ValueType type )
    {
      String index_xpath = String.Empty;
      // String searches also cover LongString indexes. Names are upper-cased because XPath
      // comparison is case-sensitive, so Number becomes @type='NUMBER'. Only elements with
      // allowSearch='true' anywhere under the root qualify.
      if ( type == Common.ValueType.String )
      {
        index_xpath = String.Format( "descendant::*[@allowSearch='true'][@type='{0}' or @type='{1}']", Common.ValueType.String.ToString().ToUpper(),Common.ValueType.LongString.ToString().ToUpper() );        
      }
      else
      {
        index_xpath = String.Format( "descendant::*[@allowSearch='true'][@type='{0}']", type.ToString().ToUpper() );
      }

      return behavior.XPathSelectElements( index_xpath );
    }

    internal IEnumerable<XElement> GetDocumentImagesBehavior( String document_type )
    {
      String images_xpath = String.Format( "Documents/{0}/Images/Image", document_type );
      IEnumerable<XElement> document_images_behavior = behavior.XPathSelectElements( images_xpath );

      return document_images_behavior;
    }

    internal String GetDocumentImagesXPath( XElement document_image_behavior )
    {
      String images_xpath = String.Empty;
      // Returns an empty string, not null, when the Image element or its xpath attribute is
      // missing; callers test for this with IsNullOrEmpty.
      if ( document_image_behavior != null )
      {
        XAttribute image_xpath_attribute = document_image_behavior.Attribute( "xpath" );
        if ( image_xpath_attribute != null )
        {
          images_xpath = image_xpath_attribute.Value;
        }
      }

      return images_xpath;
    }

    internal String GetDocumentImageIdRelativeXPath( XElement document_image_behavior )
    {
      String image_id_xpath = String.Empty;
      // Unlike GetDocumentImagesXPath, this dereferences its argument, so the argument must not be
      // null. A missing ImageUniqueId element or xpath attribute gives an empty string.
      XElement image_id_behavior = document_image_behavior.Element( "ImageUniqueId" );
      if ( image_id_behavior != null )
      {
        XAttribute image_id_xpath_attribute = image_id_behavior.Attribute( "xpath" );
        if ( image_id_xpath_attribute != null )
        {
          image_id_xpath = image_id_xpath_attribute.Value;
        }
      }

      return image_id_xpath;
    }

    internal String GetDocumentImageContentRelativeXPath( XElement document_image_behavior )
    {
      String image_content_xpath = String.Empty;
      XElement image_content_behavior = document_image_behavior.Element( "ImageContent" );
      if ( image_content_behavior != null )
      {
        XAttribute image_content_xpath_attribute = image_content_behavior.Attribute( "xpath" );
        if ( image_content_xpath_attribute != null )
        {
          image_content_xpath = image_content_xpath_attribute.Value;
        }
      }

      return image_content_xpath;
    }
  }
}
