using System;

namespace C1.Win.XmlEditor
{
	/// <summary>
	/// Provides data for the BeforeModeChange event.
	/// </summary>
	public class BeforeModeChangeEventArgs : EventArgs
	{
		EditorMode _newMode;
		string _htmlString;

		/// <summary>
		/// Both values are stored as given; a handler may overwrite either through the setters
		/// before the mode switch goes on.
		/// </summary>
		public BeforeModeChangeEventArgs(
			EditorMode newMode, 
			string htmlString)
		{
			_newMode = newMode;
			_htmlString = htmlString;
		}

		/// <summary>
		/// The new editing mode.
		/// </summary>
		public EditorMode NewMode
		{
			get { return _newMode; }
			set { _newMode = value; }
		}

		/// <summary>
		/// HTML string that corresponds to the current state of the Xml Editor.
		/// </summary>
		public string HtmlString
		{
			get { return _htmlString; }
			set { _htmlString = value; }
		}
	}
}
