/*
 * Declares the contract for a synchronization client: enums for object kinds, sides and sync
 * outcomes, two EventArgs types, and the ILanratoClient interface whose events carry them.
 * Per-document progress arrives as a LanratoOperation through the four Document events, and
 * license limits arrive as a LicenseError.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using System.Data;


namespace Elredor.Interfaces.ILanratoClient
{
    // DocumentPage, Client and Server: the names the Lanrato client (042) uses for the same values.
    public enum ObjectType { Document, Binary, DocumentPage = Binary, Photo = Binary, Document_Page = Binary };
    /// <summary>
    /// Client and Local share value 0, and Server and Lanrato share value 1; Jabber is 2 and has no
    /// alias.
    /// </summary>
    public enum Source { Local_Repository, Sync, Jabber, Client = Local_Repository, Server = Sync, Local = Local_Repository, Lanrato = Sync };

    /// <summary>
    /// Members without an initializer count up from the one before, so Create_Client is 0, Error is
    /// 9 and Create through Delete are 10 to 13. The three aliases reuse 6, 7 and 9, and adding a
    /// member before Create renumbers every member after it.
    /// </summary>
    public enum Operation
    {
        Create_Client,
                    Update_Client,
                    Delete_Client,
                    Create_Server,
                    Update_Server,
                    Delete_Server,
                    Unknown,
                    Up_to_Date,
                    Conflict,
        Error,

        // The Lanrato client (042) gives the action and its side (Source) apart.
        Create,
        Modify,
        Update,
        Delete,
        None = Unknown,
        Operation_not_needed = Up_to_Date,
        ErrorSynchronize = Error
    };


    /// <summary>
    /// This type is separate from Source, although its values 0 and 1 match Local_Repository and
    /// Sync as numbers.
    /// </summary>
    public enum SourceLocation { Local, Server };

    /// <summary>
    /// All fields are public and writable, so every handler of one event sees, and can change, the
    /// same instance.
    /// </summary>
    public class LanratoOperation : EventArgs
    {
        public Source source;
        public ObjectType objectType;
        public Operation operation;
        public String Id;
        public String ParentId;
        public Stream element_stream;
        public Stream parent_element_stream;
       
 

        /// <summary>
        /// ParentId and both streams stay null unless a longer overload sets them.
        /// </summary>
        public LanratoOperation(String Id, ObjectType objectType, Operation operation, Source source)
        {
            this.Id = Id;
            this.objectType = objectType;
            this.operation = operation;
            this.source = source;
        }
        public LanratoOperation(String Id, ObjectType objectType, Operation operation, Source source, Stream element_stream)
            : this(Id, objectType,operation,source)
        {
            this.element_stream = element_stream;
        }
        /// <summary>
        /// This call chains through the five-argument overload and then the four-argument one, so
        /// it sets every field.
        /// </summary>
        public LanratoOperation(String Id, String ParentId, ObjectType objectType, Operation operation, Source source, Stream element_stream, Stream parent_element_stream)
            : this(Id,objectType,operation,source, element_stream)
        {
            this.ParentId = ParentId;
            this.parent_element_stream = parent_element_stream;
        }
        

    }


    public class LicenseError : EventArgs
    {
        public int maximum_licensed_documents;
        public int maximum_licensed_users;
        public LicenseError(int maximum_licensed_documents, int maximum_licensed_users)
        {
            this.maximum_licensed_documents = maximum_licensed_documents;
            this.maximum_licensed_users = maximum_licensed_users;
        }


    }


    public interface ILanratoClient
    {
        bool IsSynchronizationPaused();
        void PauseSynchronization(Boolean pause);
        void Synchronize();
        void SetPrioritySync(Dictionary<String,String> documentsMetadata);
        Boolean ResolveConflict(String element_id, LanratoOperation lanratoOperation, Boolean use_server);
        /// <summary>
        /// This overload returns XML for the id alone, while the next one returns a Stream and also
        /// takes a parent id.
        /// </summary>
        XElement GetElement(String element_id, SourceLocation source_location);
        Stream GetElement(String element_id,String parent_id, SourceLocation source_location);
        Int64 GetActualServerDocumentsCount();
        Int64 GetMaxLicensedDocuments();
        Int64 GetMaxLicensedUsers();
        DateTime GetLicenseExpiration();
        DataTable GetProducts();

        event EventHandler<LanratoOperation> DocumentChanged;
        event EventHandler<LanratoOperation> DocumentBeginSynchronize;
        event EventHandler<LanratoOperation> DocumentSynchronizeFailed;
        event EventHandler<LanratoOperation> DocumentSynchronizeConflict;
        event EventHandler<LicenseError> LicenseError;
        /// <summary>
        /// These two events carry no data and frame a whole pass.
        /// </summary>
        event EventHandler SynchronizeBegin;
        event EventHandler SynchronizeFinish;
    }
}
