using System.Collections.Generic;

namespace Elredor.ContamaticaUtils
{
    /// <summary>
    /// Outcome of a validation: the errors found, each tied to the fields it concerns, and the values
    /// suggested for those fields (a code, a text or a whole row).
    /// </summary>
    public class ValidationResult
    {
        public enum ErrorType
        {
            None,
            Fatal,
            Fatal_Error = Fatal,
            GenericMissingField,
            GenericWrongField,
            AccountMissing,
            AccountWrong,
            AccountMustBeMissing,
            MissingTaxs,
            DocumentAlreadyExist
        }

        public class Error
        {
            public ErrorType Type;
            public List<string> RelatedFields = new List<string>();

            public Error(ErrorType type, string field)
            {
                Type = type;
                RelatedFields.Add(field);
            }
        }

        public bool AllRight = true;
        // Recognition confidence (0-100) of the validated fields.
        public int AverageConfidence;
        public int MaxConfidence;
        public int MinConfidence;
        public List<Error> ErrorList = new List<Error>();
        public Dictionary<string, object> SuggestedValues = new Dictionary<string, object>();

        public void AddError(Error error)
        {
            ErrorList.Add(error);
        }

        /// <summary>
        /// One result holding the errors and suggestions of both; it is right when both are.
        /// </summary>
        public static ValidationResult Mergue(ValidationResult first, ValidationResult second)
        {
            ValidationResult result = new ValidationResult();
            foreach (ValidationResult part in new ValidationResult[] { first, second })
            {
                if (part == null)
                    continue;
                result.ErrorList.AddRange(part.ErrorList);
                foreach (KeyValuePair<string, object> suggestion in part.SuggestedValues)
                    result.SuggestedValues[suggestion.Key] = suggestion.Value;
                result.AllRight = result.AllRight && part.AllRight;
            }
            return result;
        }
    }
}
