/*
 * Describes one repository change as event data: the element's id and hash, the acting user and
 * computer, the target kind, the operation applied and any error. Operations can form a tree,
 * where AddChildOperation validates a child, stores it keyed by its id and points the child's
 * ParentOperation back to this instance.
 */
using System;
using System.Collections.Generic;

namespace Elredor.DocumentRepository.Interfaces
{
    /// <summary>
    /// The capitalised members reuse the lower-case values, so Edit equals update and Create equals
    /// add; the default value 0 is add, not none.
    /// </summary>
    public enum RepositoryOperationEnum
    {
        add,
        update,
        delete,
        restore,
        removedefinitely,
        none,
        DeleteAttachment,
        Move,
        AttachmenttMove,

        // Names the other parts use for the same operations.
        Add = add,
        create = add,
        Create = add,
        Edit = update,
        Update = update,
        Delete = delete,
        RestoreDeleted = restore,
        DeleteDefinitely = removedefinitely
    }

    /// <summary>
    /// Page shares the value of image, so page and image targets cannot be told apart; the default
    /// value 0 is document.
    /// </summary>
    public enum RepositoryOperationTargetEnum
    {
        document,
        image,
        none,

        // Names the other parts use for the same targets.
        Document = document,
        Image = image,
        Page = image
    }

    public class RepositoryOperation : EventArgs
    {
        private string id;
        private string hash;
        private string user_id;
        private RepositoryOperation parent_operation;
        private string computer_id;
        private Exception error;

        private RepositoryOperationTargetEnum target;
        private RepositoryOperationEnum operation;

        private Dictionary<string, RepositoryOperation> child_operations;
        
        /// <summary>
        /// Sets Operation and target to none; the full constructor chains here first, so the child
        /// dictionary always exists before its own fields are assigned.
        /// </summary>
        public RepositoryOperation()
        {
            Operation = RepositoryOperationEnum.none;
            target = RepositoryOperationTargetEnum.none;

            error = null;

            child_operations = new Dictionary<string, RepositoryOperation>();
            parent_operation = null;
        }

        public RepositoryOperation(string id, string hash, string user_id, string computer_id,
            RepositoryOperationTargetEnum target, RepositoryOperationEnum operation) : this()
        {
            this.id = id;
            this.hash = hash;
            this.user_id = user_id;
            this.computer_id = computer_id;

            this.target = target;
            this.operation = operation;
        }

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        public string Hash
        {
            get { return hash; }
            set { hash = value; }
        }

        public string UserId
        {
            get { return user_id; }
            set { user_id = value; }
        }

        /// <summary>
        /// Assigned only inside AddChildOperation, so it stays null for any operation that was
        /// never added as a child.
        /// </summary>
        public RepositoryOperation ParentOperation
        {
            get { return parent_operation; }

            private set
            {
                parent_operation = value;
            }
        }

        public string ComputerId
        {
            get { return computer_id; }
            set { computer_id = value; }
        }

        public Exception Error
        {
            get { return error; }
            set { error = value; }
        }
        
        public RepositoryOperationTargetEnum Target
        {
            get { return target; }
            set { target = value; }
        }

        public RepositoryOperationEnum Operation
        {
            get { return operation; }
            set { operation = value; }
        }

        /// <summary>
        /// Returns the held dictionary itself; entries added to it directly get none of the checks
        /// or the parent link that AddChildOperation applies.
        /// </summary>
        public Dictionary<string, RepositoryOperation> ChildOperations
        {
            get { return child_operations; }
        }

        public void AddChildOperation(RepositoryOperation new_operation)
        {
            if (new_operation.target == RepositoryOperationTargetEnum.document)
            {
                string mensaje =
                    String.Format("Operación no permitida. Intentando añadir una operación de tipo {0} como hija de una operación {1}",
                    new_operation.target, this.target);

                throw new Exception(mensaje);
            }

            // Delete and removedefinitely are exempt, so an image delete with an empty hash passes
            // while an image add without a hash throws; this runs before the id check, so a child
            // lacking both reports the missing hash.
            if (String.IsNullOrEmpty(new_operation.hash) &&
                new_operation.Operation != RepositoryOperationEnum.delete &&
                new_operation.Operation != RepositoryOperationEnum.removedefinitely)
            {
                string mensaje = String.Format("Operación no permitida. El elemento {0} no tiene hash", new_operation.id);
                throw new Exception(mensaje);
            }

            if (String.IsNullOrEmpty(new_operation.id))
            {
                string mensaje = String.Format("Operación no permitida. El elemento no tiene id");
                throw new Exception(mensaje);
            }

            // This check is on the parent, not the child: an instance built with the parameterless
            // constructor accepts no children until its Operation is set.
            if (this.operation == RepositoryOperationEnum.none)
            {
                string mensaje = String.Format("Operación no permitida. No se pueden añadir operaciones " +
                    "hijas sobre operaciones del tipo {0}",
                    this.operation);

                throw new Exception(mensaje);
            }

            // The parent link is set before the insert, so if Dictionary.Add throws
            // ArgumentException on a duplicate id, the rejected child still points to this
            // operation.
            new_operation.ParentOperation = this;
            child_operations.Add(new_operation.id, new_operation);
        }
    }
}
