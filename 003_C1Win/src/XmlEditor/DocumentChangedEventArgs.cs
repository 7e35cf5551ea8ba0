/*
 * Event data that carries a single flag saying whether the document change touched the head.
 */
using System;

namespace C1.Win.XmlEditor
{
	internal class DocumentChangedEventArgs : EventArgs
	{
		private bool _headIsChanged;

		public DocumentChangedEventArgs(bool headIsChanged)
		{
			_headIsChanged = headIsChanged;
		}

		public bool HeadIsChanged
		{
			get
			{
				return _headIsChanged;
			}
			set
			{
				_headIsChanged = value;
			}
		}
	}
}
