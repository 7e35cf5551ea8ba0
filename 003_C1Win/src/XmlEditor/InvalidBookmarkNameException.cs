using System;

namespace C1.Win.XmlEditor
{
	/// <summary>
	/// Represents the exception that is thrown when the bookmark name is invalid.
	/// </summary>
	public class InvalidBookmarkNameException : Exception
	{
		/// <summary>
		/// Can only be created inside this assembly, and carries no message or data.
		/// </summary>
		internal InvalidBookmarkNameException()
		{
		}
	}

	/// <summary>
	/// Represents the exception that is thrown when the bookmark name is already present in the document.
	/// </summary>
	public class ExistingBookmarkException : Exception
	{
		/// <summary>
		/// Can only be created inside this assembly, and carries no message or data.
		/// </summary>
		internal ExistingBookmarkException()
		{
		}
	}
}
