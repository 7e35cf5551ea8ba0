/*
 * Keeps hash metadata for each document: an XML record (DOCUMENTHASH) holding the document's MD5
 * hash and one IMAGEHASH entry per image. GetMetadata returns the stored record, or, when none
 * exists, computes one from the files on disk and saves it. Its second overload turns that record
 * into a RepositoryOperation's Hash plus one child operation per image. SaveMetadata writes a
 * document operation's hashes back into the record, adding, updating or removing image entries as
 * the operation and its child operations specify. All repository paths come from Common.
 */
using Elredor.DocumentRepository.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Elredor.DocumentRepository.IndexBBDDImplements
{
  internal static class DocumentMetadata
  {
    public enum DocumentMetadataType { hash}

    internal static XElement GetMetadata( String repository_name, String document_id, DocumentMetadataType metadata_type )
    {
      XElement metadata = null;

      #region hashmetadata
      if ( metadata_type == DocumentMetadataType.hash )
      {
        String document_hash_file = Common.GetRepositoryDocumentMetadataHashFile( repository_name, document_id );
        // An existing hashes file is returned as stored, without hashing the files again.
        if ( File.Exists( document_hash_file ) )
        {
          metadata = XElement.Load( document_hash_file );
        }
        else
        {
          // When there is no hash file and the id is null or empty, nothing is computed and the
          // method returns null.
          if ( !String.IsNullOrEmpty( document_id ) )
          {
            // Get document files
            String document_dir = Common.GetRepositoryDocumentDir( repository_name, document_id );
            // Each file directly in the document directory is hashed in turn, and a record is
            // built and saved for it; metadata ends up holding the record of the last file
            // processed.
            String[] document_files = Directory.GetFiles( document_dir );
            foreach ( String document_file in document_files )
            {
              // FileShare.ReadWrite lets the file be read while another handle has it open for
              // writing.
              FileStream fs = new FileStream( document_file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite );
              String document_file_hash = GetHash( fs );
              fs.Close();
              fs.Dispose();

              // Get document metadata dir
              String document_metadata_dir = Common.GetRepositoryDocumentMetadataDir( repository_name, document_id );

              // Get images files
              String document_images_dir = Common.GetRepositoryDocumentImagesDir( repository_name, document_id );

              // HASHES XML
              XElement document_hashes_element = XElement.Parse(
                 String.Format(
                                                                            @"
                                                                            <DOCUMENTHASH>
                                                                               <DOCUMENT>{0}</DOCUMENT>
                                                                               <HASH>{1}</HASH>
                                                                               <IMAGES>
                                                                               </IMAGES>
                                                                            </DOCUMENTHASH>", document_id, document_file_hash ) );

              // Only files ending in .img count as images. The id is the file name without its
              // extension, so "abc.img" gives IMAGE "abc".
              String[] document_images_files = Directory.GetFiles( document_images_dir, "*.img"  );
              foreach ( String image_file in document_images_files )
              {
                String image_id = Path.GetFileNameWithoutExtension( image_file );

                FileStream image_fs = new FileStream( image_file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite );
                String image_file_hash = GetHash( image_fs );
                image_fs.Close();
                image_fs.Dispose();

                XElement images_element = document_hashes_element.Element( "IMAGES" );
                XElement image_hash_element = XElement.Parse( String.Format( 
                                                              @"<IMAGEHASH><IMAGE>{0}</IMAGE><HASH>{1}</HASH></IMAGEHASH>", 
                                                              image_id, 
                                                              image_file_hash ) );
                images_element.Add( image_hash_element );
              }
              
              // Save hashes file
              document_hashes_element.Save( Path.Combine( document_metadata_dir, ".hashes" ) );
              metadata = document_hashes_element;
            }
          }
        }
      }
      #endregion

      return metadata;
    }


    /// <summary>
    /// Fills current_operation from the stored record: its Hash comes from HASH, and each IMAGEHASH
    /// becomes a child operation with target image, carrying the image id and hash plus the
    /// parent's user id, computer id and Operation. A missing IMAGE or HASH element gives an empty
    /// string.
    /// </summary>
    internal static void GetMetadata( String repository_name, String document_id, RepositoryOperation current_operation )
    {
      // The record comes from the hash overload, so it may be computed and written to disk here if
      // no hashes file existed yet.
      XElement metadata = GetMetadata( repository_name, document_id, DocumentMetadataType.hash );

      // Cargamos los hashes
      // Documento
      if ( metadata.Element( "HASH" ) != null )
      {
        current_operation.Hash = metadata.Element( "HASH" ).Value;
      }

      // Imagenes
      foreach ( XElement image_hash_element in metadata.XPathSelectElements( "descendant::IMAGES/IMAGEHASH" ) )
      {
        String image_id = String.Empty;
        String image_hash = String.Empty;
        if ( image_hash_element.Element( "IMAGE" ) != null )
        {
          image_id = image_hash_element.Element( "IMAGE" ).Value;
        }
        if ( image_hash_element.Element( "HASH" ) != null )
        {
          image_hash = image_hash_element.Element( "HASH" ).Value;
        }

        RepositoryOperation image_operation = new RepositoryOperation(
                                                                        image_id, // TargetId
                                                                        image_hash, // Hash
                                                                        current_operation.UserId,
                                                                        current_operation.ComputerId,
                                                                        // Target
                                                                        RepositoryOperationTargetEnum.image,
                                                                        current_operation.Operation );

        current_operation.AddChildOperation( image_operation );
      }
      
    }

    /// <summary>
    /// Only operations that target the document are saved; any other target returns false without
    /// writing, and any exception while saving is caught and returned as false.
    /// </summary>
    internal static Boolean SaveMetadata( String repository_name, DocumentHelper document, RepositoryOperation repository_operation )
    {
      Boolean result = false;
      try
      {
        if ( repository_operation.Target == RepositoryOperationTargetEnum.document )
        {
          result = SaveHash( repository_name, document, repository_operation );
        }
      }
      catch
      {
        result = false;
      }

      return result;
    }

    // Obtenemos los hashes y los guardamos
    private static Boolean SaveHash( String repository_name, DocumentHelper document, RepositoryOperation repository_operation )
    {
      Boolean result = true;
      // The path is derived from the document's ID, which GetId reads from the document itself.
      String document_hash_file = Common.GetRepositoryDocumentMetadataHashFile( repository_name, document.GetId() );
      XElement metadata = null;
      if ( File.Exists( document_hash_file ) )
      {
        // An existing record keeps its image entries and only its document hash is replaced; the
        // file must already contain a HASH element.
        metadata = XElement.Load( document_hash_file );

        // Document Hash
        metadata.Element( "HASH" ).Value = repository_operation.Hash;
      }
      else
      {
        // Without a record, a new one is built from the id and the operation's hash, with an empty
        // IMAGES list.
        metadata = XElement.Parse(
                                  String.Format(
"<DOCUMENTHASH><DOCUMENT>{0}</DOCUMENT><HASH>{1}</HASH><IMAGES></IMAGES></DOCUMENTHASH>", document.GetId(), repository_operation.Hash ) );
      }

      // On create, one IMAGEHASH is appended for each image id in the document, on top of whatever
      // IMAGES already holds. Its hash comes from the child operation with the same id. Example:
      // images a and b with a child operation only for a give a with that hash and b with an empty
      // HASH.
      if ( repository_operation.Operation == RepositoryOperationEnum.create)
      {
        XElement images_element = metadata.Element( "IMAGES" );
        // Image hashes
        foreach ( String image_id in document.GetAllImages().Keys )
        {
          XElement image_hash_element = XElement.Parse( String.Format( 
                                                                      @"<IMAGEHASH><IMAGE>{0}</IMAGE><HASH>{1}</HASH></IMAGEHASH>", 
                                                                      image_id, 
                                                                      String.Empty ) );

          if ( repository_operation.ChildOperations.ContainsKey( image_id ) )
          {
            RepositoryOperation image_operation = repository_operation.ChildOperations[image_id];
            image_hash_element.Element( "HASH" ).Value = image_operation.Hash;
          }

          images_element.Add( image_hash_element );
        }
      }
      else if ( repository_operation.Operation == RepositoryOperationEnum.update )
      {
        // Image hashes
        foreach ( String image_id in repository_operation.ChildOperations.Keys )
        {
          RepositoryOperation image_operation = repository_operation.ChildOperations[image_id];

          // Finds the existing entry whose IMAGE text equals the child operation's key, compared
          // case-sensitively.
          XElement image_hash_element = metadata.Descendants( "IMAGEHASH" ).FirstOrDefault( image_hash => image_hash.Elements( "IMAGE" ).Any( image => image.Value == image_id ) );
          if ( image_hash_element != null )
          {
            // create and update overwrite the stored hash, delete removes the entry, and any other
            // operation leaves the entry unchanged.
            switch ( image_operation.Operation )
            {
              case RepositoryOperationEnum.create:
              case RepositoryOperationEnum.update:
                image_hash_element.Element( "HASH" ).Value = image_operation.Hash;
                break;
              case RepositoryOperationEnum.delete:
                image_hash_element.Remove();
                break;
              default:
                break;
            }
          }
          else
          {
            // An image with no existing entry is appended with its child operation's hash,
            // whatever that child's operation is.
            XElement images_element = metadata.Element( "IMAGES" );
            XElement image_hash_xelement = XElement.Parse( String.Format( 
                                                               @"<IMAGEHASH><IMAGE>{0}</IMAGE><HASH>{1}</HASH></IMAGEHASH>", 
                                                               image_id, 
                                                               String.Empty ) );
            if ( repository_operation.ChildOperations.ContainsKey( image_id ) )
            {
              image_hash_xelement.Element( "HASH" ).Value = image_operation.Hash;
            }
            images_element.Add( image_hash_xelement );
          }
        }
      }

      // Operations other than create and update reach this point with only the document hash
      // changed.
      metadata.Save( document_hash_file );

      return result;
    }

    // Métodos para crear el hash del documento
    public static string GetHash( Stream stream )
    {
      // Returns null for a null stream. A seekable stream is rewound first, so the hash covers the
      // whole content wherever the stream was positioned.
      if ( stream == null )
        return null;

      if ( stream.CanSeek )
        stream.Seek( 0, SeekOrigin.Begin );

      var hash_provider = new MD5CryptoServiceProvider();
      var hash = hash_provider.ComputeHash( stream );
      var str_hash = BitConverter.ToString( hash );

      // BitConverter gives upper-case byte pairs joined by dashes, such as "0A-1B-...";
      // lower-casing and removing the dashes gives a 32-character hex string such as "0a1b...".
      return str_hash.ToLower().Replace( "-", "" );
    }
  }
}
