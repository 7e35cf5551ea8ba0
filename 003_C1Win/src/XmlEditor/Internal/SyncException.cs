/*
 * Exception type with only a parameterless constructor, carrying no message or data.
 */
using System;

namespace C1.Win.XmlEditor.Internal
{
	internal class SyncException : Exception
	{
		public SyncException()
		{

		}
	}
}
