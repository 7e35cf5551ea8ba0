/*
 * Wraps one XML document and uses a BehaviorHelper to extract what the repository stores from it:
 * its type (the root element's name), its ID, its index values and its embedded images. Index
 * extraction walks the behavior's Indexes section and then, for each index, the matching section
 * for this document type under Documents, evaluating each configured XPath against the document.
 * Single-valued indexes are merged into one shared row, and multi-valued indexes give one row per
 * matched node, so callers can store both kinds as lists of field-to-value rows. Image handling
 * either collects content elements by id or returns a copy with the image content blanked.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Elredor.DocumentRepository.Interfaces;
using System.Xml.Schema;
using System.Xml.XPath;

namespace Elredor.DocumentRepository.IndexBBDDImplements
{
  internal class DocumentHelper
  {
    /// <summary>
    /// The document is held by reference; only GetXmlDocumentWithoutImages works on a copy.
    /// </summary>
    private XElement document;
    private BehaviorHelper repository_behavior;

    internal DocumentHelper( XElement document, BehaviorHelper repository_behavior )
    {
      this.repository_behavior = repository_behavior;
      this.document = document;
    }

    internal DocumentHelper( String document_path, BehaviorHelper repository_behavior )
    {
      this.repository_behavior = repository_behavior;
      // Loads and parses the file at once, so a missing or malformed file fails in the
      // constructor.
      this.document = XElement.Load( document_path );
    }

    // Retorna los valores para indexar el documento
    // Estructura. Dictionary<String,List<Dictionary<String,String>>>
    //                     Rol                        fila campoindice->valor
    // Usado para abstraer de indices multivalores
    internal Dictionary<String, List<Dictionary<String, String>>> GetIndexValuesFromDocument()
    {
      Dictionary<String, List<Dictionary<String, String>>> index_tables_rows = new Dictionary<string, List<Dictionary<string, string>>>();

      XElement indexes = repository_behavior.GetIndexes();
      // The foreach casts every child node to XElement, so the Indexes section must contain only
      // elements; a comment or text node would throw InvalidCastException.
      foreach ( XElement index in indexes.Nodes() )
      {
        List<Dictionary<String, String>> index_rows = null;
        Dictionary<String, String> index_row = null;

        BehaviorHelper.IndexType index_type = repository_behavior.GetIndexType( index );
        String index_role_name = repository_behavior.GetIndexRoleName( index );
        // A role that was already seen reuses its list, which is how all single-valued indexes,
        // sharing Common.GENERAL_INDEX, reach the same list.
        if ( !index_tables_rows.ContainsKey( index_role_name ) )
        {
          index_rows = new List<Dictionary<string, string>>();
          index_tables_rows[index_role_name] = index_rows;
        }
        else
        {
          index_rows = index_tables_rows[index_role_name];
        }

        if ( index_type == BehaviorHelper.IndexType.SingleValueIndex )
        {
          // Example: single-valued indexes A (field x) and B (field y) both write into
          // index_rows[0], giving {GENERAL_INDEX: [{"A$x": ..., "B$y": ...}]}. A multi-valued
          // index Lines that matches three nodes gives {Lines: [row, row, row]}.
          if ( index_rows.Count == 0 )
          {
            index_row = new Dictionary<string, string>();
            index_rows.Add( index_row );
          }
          else
          {
            index_row = index_rows[0];
          }

          FillSingleValueIndexRowData( index, index_row );
        }
        else
        {
          FillMultipleValueIndexRowData( index, index_rows );
        }
      }

      return index_tables_rows;
    }

    // Devuelve el id del documento
    internal String GetId()
    {
      String value = null;
      // The ID location is the xpath of the ID element in this document type's Indexes section. If
      // that XPath selects nothing, reading Value throws NullReferenceException.
      String id_xpath = repository_behavior.GetXPathForField( GetDocumentType(), "ID" );
      XElement id_xelement = document.XPathSelectElement( id_xpath );
      value = id_xelement.Value;
      return value;
    }

    // Devuelve el tipo de documento (el nombre de la raiz)
    internal String GetDocumentType()
    {
      return document.Name.LocalName;
    }

    internal XElement GetXMLDocument()
    {
      return document;
    }

    // Devuelve un xml sin imágenes
    // Las img en base64 son substituidas por un string vacio
    internal XElement GetXmlDocumentWithoutImages()
    {
      // The XElement copy constructor makes a deep copy, so blanking images below leaves the
      // wrapped document untouched.
      XElement document = new XElement( this.document );
      IEnumerable<XElement> document_images_behavior = repository_behavior.GetDocumentImagesBehavior( GetDocumentType() );
      foreach ( XElement image in document_images_behavior )
      {
        String images_xpath = repository_behavior.GetDocumentImagesXPath( image );
        if ( !String.IsNullOrEmpty( images_xpath ) )
        {
          IEnumerable<XElement> image_container_elements = document.XPathSelectElements( images_xpath );
          foreach ( XElement image_container in image_container_elements )
          {
            String image_id_relative_xpath = repository_behavior.GetDocumentImageIdRelativeXPath( image );
            String image_content_relative_xpath = repository_behavior.GetDocumentImageContentRelativeXPath( image );
            if ( !String.IsNullOrEmpty( image_id_relative_xpath ) && !String.IsNullOrEmpty( image_content_relative_xpath ) )
            {
              String image_id_value = String.Empty;
              XElement image_content_element = null;

              // Content is blanked only inside containers whose id XPath selects an element.
              // Setting Value replaces the element's children with empty text but keeps the
              // element itself.
              XElement image_id_element = image_container.XPathSelectElement( image_id_relative_xpath );
              if ( image_id_element != null )
              {
                image_id_value = image_id_element.Value;
                image_content_element = image_container.XPathSelectElement( image_content_relative_xpath );
                // Skipped if the id exists but the content xpath selects nothing.
                if ( image_content_element != null )
                  image_content_element.Value = String.Empty;
              }
            }
          }
        }
      }

      return document;
    }

    internal string GetXmlStringDocumentExtractWithoutImages()
    {
      XElement documentExtract = GetXmlDocumentWithoutImages();
      return documentExtract.ToString();
    }

    /// <summary>
    /// Maps each image id to its content element in the original document, found the same way as in
    /// GetXmlDocumentWithoutImages. The value is null when the content XPath selects nothing.
    /// </summary>
    internal Dictionary<string, XElement> GetAllImages()
    {
      Dictionary<String, XElement> images = new Dictionary<string, XElement>();
      IEnumerable<XElement> document_images_behavior = repository_behavior.GetDocumentImagesBehavior( GetDocumentType() );
      foreach ( XElement image in document_images_behavior )
      {
        String images_xpath = repository_behavior.GetDocumentImagesXPath( image );
        if ( !String.IsNullOrEmpty( images_xpath ) )
        {
          IEnumerable<XElement> image_container_elements = document.XPathSelectElements( images_xpath );
          foreach ( XElement image_container in image_container_elements )
          {
            String image_id_relative_xpath = repository_behavior.GetDocumentImageIdRelativeXPath( image );
            String image_content_relative_xpath = repository_behavior.GetDocumentImageContentRelativeXPath( image );
            if ( !String.IsNullOrEmpty( image_id_relative_xpath ) && !String.IsNullOrEmpty( image_content_relative_xpath ) )
            {
              String image_id_value = String.Empty;
              XElement image_content_element = null;

              XElement image_id_element = image_container.XPathSelectElement( image_id_relative_xpath );
              if ( image_id_element != null )
              {
                image_id_value = image_id_element.Value;
                image_content_element = image_container.XPathSelectElement( image_content_relative_xpath );
                // Dictionary.Add throws ArgumentException if two containers give the same id.
                images.Add( image_id_value, image_content_element );
              }
            }
          }
        }
      }

      return images;
    }

    // Resuelve todos los indices de un documento y almacena en index value rows
    private void FillSingleValueIndexRowData( XElement index, Dictionary<String, String> index_value_row )
    {
      XElement document_indexes_behavior = repository_behavior.GetDocumentIndexesBehavior( GetDocumentType() );
      // Finds the index by element name in Documents/{type}/Indexes; a document type that does not
      // configure this index adds nothing to the row.
      XElement document_index_behavior = document_indexes_behavior.Element( index.Name.LocalName );
      if ( document_index_behavior != null )
      {
        foreach ( XElement index_field in document_index_behavior.Nodes() )
        {
          // Each field element must have an xpath attribute or Value throws. An empty xpath skips
          // the field, and an XPath that matches nothing leaves the field out of the row.
          String field_xpath = index_field.Attribute( "xpath" ).Value;
          if ( field_xpath != String.Empty )
          {
            XElement document_field = document.XPathSelectElement( field_xpath );
            if ( document_field != null )
            {
              AddFieldIndexValue( index, index_field, document_field, index_value_row );
            }
            else
            {
              // Existe un indice que no responde a un campo del documento
              String document_id = GetId();
            }
          }
        }
      }
    }

    // Resuelve todos los indices de un documento y almacena en index_data
    private void FillMultipleValueIndexRowData( XElement index, List<Dictionary<String, String>> index_data )
    {
      XElement document_indexes_behavior = repository_behavior.GetDocumentIndexesBehavior( GetDocumentType() );
      XElement document_index_behavior = document_indexes_behavior.Element( index.Name.LocalName );
      if ( document_index_behavior != null )
      {
        // The index's own xpath attribute selects the row nodes in the whole document, and each
        // match adds a new row even when none of its fields resolve.
        String rows_multi_xpath = document_index_behavior.Attribute( "xpath" ) != null ? document_index_behavior.Attribute( "xpath" ).Value : String.Empty;

        foreach ( XElement multi_index in document.XPathSelectElements( rows_multi_xpath ) )
        {
          Dictionary<String, String> index_value_row = new Dictionary<String, String>();
          index_data.Add( index_value_row );

          foreach ( XElement index_field in document_index_behavior.Nodes() )
          {
            String field_xpath = index_field.Attribute( "xpath" ).Value;
            // Field XPaths are evaluated relative to the row node, while in the single-valued case
            // they run against the whole document.
            XElement document_field = multi_index.XPathSelectElement( field_xpath );

            // Unmatched fields are still added with a null value, so every row of a multi-valued
            // index has the same keys.
            AddFieldIndexValue( index, index_field, document_field, index_value_row );
          }
        }
      }
    }

    private void AddFieldIndexValue( XElement index, XElement index_field, XElement document_field, Dictionary<String, String> index_value_rows )
    {
      String field_value = null;
      if ( document_field != null )
      {
        field_value = document_field.Value;
      }

      // The key comes from the field's parent, the index element in the document type's section,
      // whose name matches the behavior index name. The indexer overwrites an earlier value stored
      // under the same key.
      String field_index_name = repository_behavior.GetFieldIndexName( index_field );
      index_value_rows[field_index_name] = field_value;
    }
  }
}
