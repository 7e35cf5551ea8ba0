/*
 * Wraps an IHTMLEventObj in an EventArgs so it can be passed through .NET event handlers; the
 * object is set once and only read.
 */
using System;
using C1.Win.XmlEditor.Internal.HTML;

namespace C1.Win.XmlEditor.Internal
{
  internal class HTMLEventArgs : EventArgs
  {
    private IHTMLEventObj _htmlEventObj;

		/// <summary>
		/// Ctor
		/// </summary>
    public HTMLEventArgs(IHTMLEventObj htmlEventObj) 
    {
      _htmlEventObj = htmlEventObj;
    }

		/// <summary>
		/// Get IHTMLEventObj
		/// </summary>
    public IHTMLEventObj HTMLEventObj { get { return _htmlEventObj; } }
  }
}
