/*
 * Declares five internal argument exceptions, each with only a parameterless constructor and no
 * message, so a caller tells rejection reasons apart by exception type; the path and file-name
 * checks in IO store them in an out parameter instead of throwing them.
 */
using System;

namespace C1.Win.XmlEditor.Internal
{
	#region Exceptions

	internal class PathIsNotAbsoluteException : ArgumentException
	{
		public PathIsNotAbsoluteException()
		{
		}
	}

	internal class FileNameContainsDirectoryException : ArgumentException
	{
		public FileNameContainsDirectoryException()
		{
		}
	}

	internal class FileNameConsistsOfDotsException : ArgumentException
	{
		public FileNameConsistsOfDotsException()
		{
		}
	}

	internal class FileNameIsDeviceException : ArgumentException
	{
		public FileNameIsDeviceException()
		{
		}
	}

	internal class FileNameIsEmptyException : ArgumentException
	{
		public FileNameIsEmptyException()
		{
		}
	}

	#endregion
}
