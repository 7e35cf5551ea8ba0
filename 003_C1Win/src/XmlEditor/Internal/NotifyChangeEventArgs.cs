/*
 * Carries the details of an editor change notification in one EventArgs type, filled by one of
 * three constructors. The first describes a content change through a caret, two markup pointers
 * and several flags. The second describes a property change on one element, and the third a drag
 * start bounded by two pointers. Every field the chosen constructor does not cover is set to null
 * or false, so a handler can tell the case by which members are set. All values are read-only
 * after construction.
 */
using System;
using C1.Win.XmlEditor.Internal.HTML;

namespace C1.Win.XmlEditor.Internal
{
  internal class NotifyChangeEventArgs : EventArgs
  {
    private CaretInfo _caretInfo;
    private IMarkupPointer _pointer1;
    private IMarkupPointer _pointer2;
    private IHTMLElement _htmlElement;
    private string _propertyName;
    private bool _canChangeHTMLDocument;
    private string _sourceChangeActionDescription;
    private bool _copyExternalMedia;
    private bool _paste;

		/// <summary>
		/// ElementChanged
		/// </summary>
    public NotifyChangeEventArgs(CaretInfo caretInfo,
      IMarkupPointer pointer1,
      IMarkupPointer pointer2,
      bool canChangeHTMLDocument,
      string sourceChangeActionDescription,
      bool copyExternalMedia,
      bool paste)
    {
      _caretInfo = caretInfo;
      _pointer1 = pointer1;
      _pointer2 = pointer2;
      // The element and property name belong only to the property-change case, so they stay null
      // here, and a handler can test HTMLElement for null to tell the cases apart.
      _htmlElement = null;
      _propertyName = null;
      _canChangeHTMLDocument = canChangeHTMLDocument;
      _sourceChangeActionDescription = sourceChangeActionDescription;
      _copyExternalMedia = copyExternalMedia;
      _paste = paste;
    }

		/// <summary>
		/// PropertyChanged
		/// </summary>
    public NotifyChangeEventArgs(IHTMLElement htmlElement, string propertyName)
    {
      _caretInfo = null;
      _pointer1 = null;
      _pointer2 = null;
      _htmlElement = htmlElement;
      _propertyName = propertyName;
      // Every flag is false in this case, so a property change never reports that it may alter the
      // document, that it pastes, or that it copies external media.
      _canChangeHTMLDocument = false;
      _sourceChangeActionDescription = null;
      _copyExternalMedia = false;
      _paste = false;
    }

		/// <summary>
		/// DragStart Event
		/// </summary>
    public NotifyChangeEventArgs(IMarkupPointer pointer1, IMarkupPointer pointer2)
    {
      _caretInfo = null;
      _pointer1 = pointer1;
      _pointer2 = pointer2;
      _htmlElement = null;
      _propertyName = null;
      _canChangeHTMLDocument = false;
      _sourceChangeActionDescription = null;
      _copyExternalMedia = false;
      _paste = false;
    }

		/// <summary>
		/// Caret information
		/// </summary>
    public CaretInfo Caret { get { return _caretInfo; } }
		/// <summary>
		/// Start pointer
		/// </summary>
    public IMarkupPointer Pointer1 { get { return _pointer1; } }
		/// <summary>
		/// End pointer
		/// </summary>
    public IMarkupPointer Pointer2 { get { return _pointer2; } }
		/// <summary>
		/// Element changed event
		/// </summary>
    public IHTMLElement HTMLElement { get { return _htmlElement; } }
		/// <summary>
		/// Property changed event
		/// </summary>
    public string PropertyName { get { return _propertyName; } }
    public bool CanChangeHTMLDocument { get { return _canChangeHTMLDocument; } }
    public string SourceChangeActionDescription { get { return _sourceChangeActionDescription; } }
    public bool CopyExternalMedia { get { return _copyExternalMedia; } }
    public bool Paste { get { return _paste; } }
  }
}
