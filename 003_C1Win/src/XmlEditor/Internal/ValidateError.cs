using System;

namespace C1.Win.XmlEditor.Internal {

	/// <summary>
	/// Represents a validation error in a specified line of code.
	/// </summary>
	internal class ValidateError {
		/// <summary>
		/// Error type.
		/// </summary>
		public readonly ValidateErrorType ErrorType;

		/// <summary>
		/// Specifies the message text.
		/// </summary>
		public readonly string Message;

		/// <summary>
		/// Specifies the line that causes a validation error.
		/// </summary>
		public readonly int Line;

		/// <summary>
		/// Specifies the character in the line that causes a validation error.
		/// </summary>
		public readonly int Column;

		/// <summary>
		/// Message id.
		/// </summary>
		public readonly string ID;

		/// <summary>
		/// Constructs a new instance of the <see cref="ValidateError"/> class.
		/// </summary>
		/// <param name="errorType">Error type.</param>
		/// <param name="message">Message text.</param>
		/// <param name="line">Line number.</param>
		/// <param name="column">Column number.</param>
		/// <param name="dtdOffset">Column offset subtracted on the first line.</param>
		public ValidateError(ValidateErrorType errorType, string message, int line, int column, int dtdOffset) {
			// IDs come from a static counter starting at 1, so each instance gets a distinct
			// suffix.
			ID = "C1ValidateError_" + _numberMessage;
			_numberMessage++;
			ErrorType = errorType;
			message = C1.Win.Util.Sgml.Entity.GetValidString( message );
			string errorMessage = message;

			if( line > 0 ) {
				// Only messages with a positive line are stripped of their trailing "Line n,
				// position m" text; if the pattern does not match, the whole message is kept.
				var matchResult = _regErrorMessage.Match( message );
				if( matchResult.Success ) {
					errorMessage = matchResult.Groups["message"].Value.Trim();
				}
			}

			Message = errorMessage;
			Line = line;
			// On line 1 the column is shifted left by dtdOffset; if that would go negative, the
			// raw column is kept instead, e.g. column 3 with offset 10 stays 3.
			var c = ( line == 1 ? column - dtdOffset : column );
			if( c < 0 ) c = column;
			Column = c;
		}

		private static readonly System.Text.RegularExpressions.Regex _regErrorMessage = new System.Text.RegularExpressions.Regex( @"(?<message>.*)\s+Line\s+\d+\s*,\s*position\s+\d+", System.Text.RegularExpressions.RegexOptions.Compiled );

		private static int _numberMessage = 1;
	}
}
